// Phone stand-in: the phone. It starts the app through MauiProgram as a platform does, puts the
// device services in place, and lets a person (Run) or a test use it: the screen (Show, Screen, Find),
// the finger (Type, Tap, Check, Tab, Refresh, Back; false when there is no such thing to touch) and
// the dialogs (Dialog, Answer, LastDialog). Each call returns once the app is idle: nothing queued on
// the main thread, no HTTP request in flight, and no command or event handler still running unless
// it waits on an open dialog. One phone at a time: MAUI keeps the app in static state.
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using RALMEBEX.App;

namespace PhoneHost;

public sealed class Phone
{
    readonly MainLoop loop = new();
    Window? window;
    Screen? screen;
    Dialog? shown;

    public TextWriter Out { get; set; } = Console.Out;
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(2);
    public Dialog? Dialog => LastDialog is { Answer: null } open ? open : null; // waiting for an answer
    public Dialog? LastDialog { get; private set; }
    public Shell? Shell => window?.Page as Shell;
    public Page? Page => Shell?.CurrentPage ?? window?.Page;

    public void Start()
    {
        HttpWatch.Begin();
        Act(() =>
        {
            DispatcherProvider.SetCurrent(loop);
            Internal(typeof(MainThread), "SetCustomImplementation",
                new Func<bool>(() => MainLoop.OnMainThread), new Action<Action>(MainLoop.BeginInvoke));
            Internal(typeof(SecureStorage), "SetDefault", new MemorySecureStorage());
            Internal(typeof(MediaPicker), "SetDefault", new NoMediaPicker());
            var services = new PhoneServices(MauiProgram.CreateMauiApp().Services, this);
            var context = new MauiContext(services);
            window = (Window)services.GetRequiredService<IApplication>().CreateWindow(new ActivationState(context));
            window.Handler = new StandInWindowHandler(context);
            if (Shell is { } shell) shell.Handler = new StandInViewHandler(context);
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
        });
    }

    public string Screen() // the current page as numbered text
    {
        Act(() => (screen = new Screen(Page!, Shell)) != null, touch: false);
        return screen!.ToString();
    }

    public string Show()
    {
        var text = Screen();
        Out.Write(text);
        return text;
    }

    public int Find(string text) // the number of the first line that contains text, or 0
    {
        Screen();
        return screen!.Lines.FindIndex(line => line.Contains(text)) + 1;
    }

    public bool Type(int n, string text) => On<InputView>(n, "entry", input => input.Text = text);
    public bool Check(int n) => On<CheckBox>(n, "check box", box => box.IsChecked = !box.IsChecked);

    // A button's Clicked (which runs its Command), else each tap gesture's Tapped (and Command).
    public bool Tap(int n) => On<View>(n, "control", view =>
    {
        if (!view.IsEnabled) Out.WriteLine($"[{n} is disabled]");
        else if (view is Button button) button.SendClicked();
        else if (view is CheckBox box) box.IsChecked = !box.IsChecked;
        else foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) Internal(tap, "SendTapped", view, null);
    });

    public bool Tab(int n) => Act(() => // as the Shell's tab bar does
    {
        if (Shell?.CurrentItem is not { } bar || n < 1 || n > bar.Items.Count) return false;
        if (((IShellItemController)bar).ProposeSection(bar.Items[n - 1]))
            ((IElementController)bar).SetValueFromRenderer(ShellItem.CurrentItemProperty, bar.Items[n - 1]);
        return true;
    }) || Fail($"no tab {n}");

    public bool Refresh() => Act(() => // a pull sets IsRefreshing, which runs the RefreshView's Command
    {
        if (Descendants(Page!).OfType<RefreshView>().FirstOrDefault() is not { } refresh) return false;
        refresh.IsRefreshing = true;
        return true;
    }) || Fail("nothing to refresh here");

    public bool Back() => Act(() => window?.Page?.SendBackButtonPressed() == true) || Fail("nothing to go back to");

    public bool Answer(string button) // by the button's number or text
    {
        var dialog = Dialog ?? throw new InvalidOperationException("no dialog is open");
        return Act(() => dialog.Choose(button), touch: false) || Fail("choose one of: " + string.Join(", ", dialog.Buttons));
    }

    // Runs one typed line: the answer to an open dialog, or a command. False on quit.
    public bool Run(string line)
    {
        if (Dialog != null) { Answer(line); return true; }
        var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var n = w.Length > 1 && int.TryParse(w[1], out var number) ? number : 0;
        _ = w.FirstOrDefault() switch
        {
            null or "quit" => true,
            "show" => Show() != null,
            "type" => Type(n, w.Length > 2 ? w[2] : ""),
            "tap" => Tap(n),
            "check" => Check(n),
            "tab" => Tab(n),
            "refresh" => Refresh(),
            "back" => Back(),
            _ => Fail("commands: show, type N text, tap N, check N, tab N, refresh, back, quit"),
        };
        return w.FirstOrDefault() != "quit";
    }

    internal async Task<bool> Alert(Page page, AlertArguments a) =>
        await Open(new Dialog(a.Title, a.Message, [a.Accept, a.Cancel])) == a.Accept && a.Accept != null;

    internal Task<string> ActionSheet(Page page, ActionSheetArguments a) =>
        Open(new Dialog(a.Title, null, [.. a.Buttons, a.Destruction, a.Cancel]));

    Task<string> Open(Dialog dialog) => (LastDialog = dialog).Chosen;

    // Does action to the element numbered n on the screen as it is now, if it is a T.
    bool On<T>(int n, string kind, Action<T> action) where T : View
    {
        Screen();
        if (screen!.Elements.ElementAtOrDefault(n - 1) is not T view) return Fail($"no {kind} numbered {n}");
        return Act(() => { action(view); return true; });
    }

    bool Fail(string message)
    {
        Out.WriteLine($"[{message}]");
        return false;
    }

    void Act(Action action) => Act(() => { action(); return true; });

    // Runs action on the main thread and waits until the app is idle; an open dialog is shown once.
    bool Act(Func<bool> action, bool touch = true)
    {
        if (touch && Dialog != null) throw new InvalidOperationException("a dialog is open: answer it first");
        var result = false;
        loop.Do(() => result = action(), Idle, Timeout);
        if (Dialog is { } dialog && dialog != shown) Out.Write(shown = dialog);
        return result;
    }

    // Checked whenever the main thread has nothing queued. As a platform's shell renderer does, the
    // shown tab's page is created when it first shows (and then appears).
    bool Idle()
    {
        (Shell?.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
        return HttpWatch.InFlight == 0 && (!loop.Busy || Dialog != null);
    }

    static IEnumerable<Element> Descendants(Element e) =>
        ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(c => Descendants(c).Prepend(c));

    static void Internal(object target, string method, params object?[] args) =>
        (target as Type ?? target.GetType()).GetMethod(method, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(target is Type ? null : target, args);
}
