/*
 * Android launcher activity with the MAUI theme. It handles screen size, orientation, UI mode,
 * layout and density changes itself instead of being recreated.
 */
using Android.App;
using Android.Content.PM;

namespace RALMEBEX.App.Platforms.Android;

[Activity(Theme = "@style/Maui.MainTheme", MainLauncher = true,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode |
                           ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}
