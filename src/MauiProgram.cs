using CommunityToolkit.Maui;

namespace RALMEBEX.App;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit();
#if ANDROID
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler(typeof(Shell), typeof(Platforms.Android.CustomShellRenderer));
        });
#endif
        return builder.Build();
    }
}
