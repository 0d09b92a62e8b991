/*
 * Shows a snackbar with a message and an action button for the given duration; pressing the button
 * runs no callback.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace RALMEBEX.App.Helpers;

public static class AlertHelper
{
    public static async Task ShowMessage(string message, string actionText, TimeSpan duration, SnackbarOptions? options = null)
    {
        var snackbar = Snackbar.Make(message, null, actionText, duration, options);
        await snackbar.Show();
    }
}
