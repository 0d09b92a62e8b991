// Phone stand-in: the least view handler a platform would attach (its platform view is a plain
// object), put on the Shell so that MAUI treats it as shown and hands its dialogs to the window.
using Microsoft.Maui.Handlers;

namespace PhoneHost;

sealed class StandInViewHandler : ViewHandler<IView, object>
{
    public StandInViewHandler(IMauiContext context) : base(new PropertyMapper<IView, IViewHandler>(), null)
        => SetMauiContext(context);

    protected override object CreatePlatformView() => new();
}
