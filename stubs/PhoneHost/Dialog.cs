// Phone stand-in: a dialog the app opened (an alert or an action sheet), shown as text; the next
// line typed chooses its button, by its number or its text.
namespace PhoneHost;

public sealed class Dialog
{
    readonly TaskCompletionSource<string> chosen = new();

    internal Dialog(string? title, string? message, IEnumerable<string?> buttons)
    {
        Title = title;
        Message = message;
        Buttons = buttons.OfType<string>().ToList();
    }

    public string? Title { get; }
    public string? Message { get; }
    public IReadOnlyList<string> Buttons { get; }
    public string? Answer { get; private set; } // the button chosen, or null while it is open
    internal Task<string> Chosen => chosen.Task;

    internal bool Choose(string input)
    {
        input = input.Trim();
        var button = int.TryParse(input, out var n) && n >= 1 && n <= Buttons.Count
            ? Buttons[n - 1] : Buttons.FirstOrDefault(b => b == input);
        if (button == null) return false;
        Answer = button;
        chosen.SetResult(button);
        return true;
    }

    public override string ToString() =>
        $"[dialog] {Title}\n" + (string.IsNullOrEmpty(Message) ? "" : $"  {Message}\n")
        + string.Concat(Buttons.Select((b, i) => $"  {i + 1}) {b}\n"));
}
