// Stand-in for CommunityToolkit.Maui (not served by the package registry): the builder call the
// real toolkit requires. This stand-in has nothing to register.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
