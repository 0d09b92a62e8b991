// Phone stand-in: the least window handler a platform would attach (its platform view is a plain
// object), so that MAUI treats the window as shown and its alert manager subscribes.
using Microsoft.Maui.Handlers;

namespace PhoneHost;

sealed class StandInWindowHandler : ElementHandler<IWindow, object>
{
    public StandInWindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow, IElementHandler>(), null)
        => SetMauiContext(context);

    protected override object CreatePlatformElement() => new();
}
