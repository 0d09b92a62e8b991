// Stand-in for CommunityToolkit.Maui (not served by the package registry). No screen runs here, so
// Show() stands in for the renderer: it writes the message and its action text to standard output.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Snackbar
{
    public string Text { get; init; } = string.Empty;
    public string ActionButtonText { get; init; } = string.Empty;
    public Action? Action { get; init; }
    public TimeSpan Duration { get; init; }
    public SnackbarOptions VisualOptions { get; init; } = new();

    public static Snackbar Make(string message, Action? action = null, string actionButtonText = "OK",
        TimeSpan? duration = null, SnackbarOptions? visualOptions = null) => new()
    {
        Text = message,
        Action = action,
        ActionButtonText = actionButtonText,
        Duration = duration ?? TimeSpan.FromSeconds(3),
        VisualOptions = visualOptions ?? new SnackbarOptions()
    };

    public Task Show(CancellationToken token = default)
    {
        Console.WriteLine($"[snackbar] {Text} [{ActionButtonText}]");
        return Task.CompletedTask;
    }
}
