/*
 * Replaces the Shell's default bottom-bar appearance tracker with one that applies MAUI's own
 * colors, then adds a bottom margin, white background, elevation and a custom font.
 */
using Android.Content;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Handlers.Compatibility; // کتابخانه جدید
using Microsoft.Maui.Controls.Platform.Compatibility; // اینترفیس آپیرنس جدید

namespace RALMEBEX.App.Platforms.Android;

public class CustomShellRenderer : ShellRenderer
{
    public CustomShellRenderer(Context context) : base(context)
    {
    }

    /// <summary>
    /// Each shell item gets its own tracker, and this renderer is passed as its shell context.
    /// </summary>
    protected override IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem)
    {
        // استفاده از ترکر کاستومایز شده
        return new CustomBottomNavAppearanceTracker(this, shellItem);
    }
}
