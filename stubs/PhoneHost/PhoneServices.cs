// Phone stand-in: the services a platform's MauiContext carries. It wraps the app's own services
// (MauiProgram's builder is not touched) and adds the dialogs, served by the phone.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;

namespace PhoneHost;

sealed class PhoneServices(IServiceProvider app, Phone phone) : IKeyedServiceProvider
{
    public object? GetService(Type type) => app.GetService(type);

    public object? GetKeyedService(Type type, object? key) => key switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" when type == typeof(Func<Page, AlertArguments, Task<bool>>)
            => new Func<Page, AlertArguments, Task<bool>>(phone.Alert),
        "Microsoft.Maui.Controls.DisplayActionSheet" when type == typeof(Func<Page, ActionSheetArguments, Task<string>>)
            => new Func<Page, ActionSheetArguments, Task<string>>(phone.ActionSheet),
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(type, key),
    };

    public object GetRequiredKeyedService(Type type, object? key) =>
        GetKeyedService(type, key) ?? throw new InvalidOperationException($"no service {type} with key {key}");
}
