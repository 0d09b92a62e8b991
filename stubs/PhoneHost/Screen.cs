// Phone stand-in: the screen. It renders a page as numbered lines of text: labels, entries, editors,
// check boxes, buttons and anything with a tap gesture, in order; a CollectionView's items are built
// from its ItemTemplate (the item as BindingContext, the CollectionView as Parent) or its EmptyView.
// A control is named by its command on a binding context above it, or by its event handler.
using System.Reflection;
using System.Windows.Input;

namespace PhoneHost;

sealed class Screen
{
    bool controls;
    public List<string> Lines { get; } = [];
    public List<View> Elements { get; } = [];
    public string Header { get; } = "";

    public Screen(Page page, Shell? shell)
    {
        Header = $"== {page.Title} ==";
        if (shell?.CurrentItem is { Items.Count: > 1 } bar)
            Header += "\ntabs: " + string.Join("  ", bar.Items.Select((s, i) =>
                $"{i + 1} {s.Title}{(s == bar.CurrentItem ? "*" : "")}"));
        if (page is ContentPage { Content: { } content }) Walk(content);
    }

    // A tappable view's content alone: its texts, and whether it holds controls of its own.
    Screen(View view)
    {
        foreach (var child in Children(view)) Walk(child);
    }

    public override string ToString() => Header + "\n" + string.Concat(Lines.Select((l, i) => $"{i + 1,3}  {l}\n"));

    void Add(View view, string line, bool control = true)
    {
        Elements.Add(view);
        Lines.Add(line.TrimEnd());
        controls |= control;
    }

    void Walk(Element element)
    {
        if (element is not View { IsVisible: true } view) return;
        var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        var name = tap == null ? "" : Name(tap.Command, Handler(tap, "Tapped"), view);
        switch (view)
        {
            case Label label when tap != null: Add(view, $"[tap {name}] {Strip(label.Text)}"); return;
            case Label label: if (Strip(label.Text) is { Length: > 0 } text) Add(view, text, false); return;
            case Entry entry:
                Add(view, $"[entry] {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                return;
            case Editor editor: Add(view, $"[editor] {editor.Placeholder}: {editor.Text}"); return;
            case CheckBox box: Add(view, box.IsChecked ? "[x]" : "[ ]"); return;
            case Button button: Add(view, $"[button {Name(button.Command, Handler(button, "Clicked"), view)}] {Strip(button.Text)}"); return;
            case ItemsView items: Items(items); return;
        }
        if (tap != null)
        {
            var inner = new Screen(view);
            Add(view, $"[tap {name}] {(inner.controls ? "" : string.Join(" ", inner.Lines))}");
            if (!inner.controls) return;
        }
        foreach (var child in Children(view)) Walk(child);
    }

    void Items(ItemsView items)
    {
        var list = items.ItemsSource?.Cast<object>().ToList() ?? [];
        if (list.Count == 0 && items.EmptyView is View empty) { empty.Parent ??= items; Walk(empty); }
        foreach (var item in list)
            if (items.ItemTemplate?.CreateContent() is View card)
            {
                card.BindingContext = item;
                card.Parent = items;
                Walk(card);
            }
    }

    // In the order they were added: what lies over the rest (an overlay) comes after it.
    static IEnumerable<Element> Children(View view) => ((IVisualTreeElement)view).GetVisualChildren().OfType<Element>();

    // Icon-font glyphs (the private use area) say nothing as text: they are left out.
    static string Strip(string? text) => new string((text ?? "").Where(c => c is < '\uE000' or > '\uF8FF').ToArray()).Trim();

    static Delegate? Handler(object source, string name) =>
        source.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(source) as Delegate;

    static string Name(ICommand? command, Delegate? handler, Element? element)
    {
        for (; element != null && command != null; element = element.Parent)
            foreach (var p in element.BindingContext?.GetType().GetProperties() ?? [])
                if (typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0
                    && ReferenceEquals(p.GetValue(element.BindingContext), command))
                    return p.Name;
        return command != null ? "command" : handler?.GetInvocationList()[0].Method.Name ?? "tap";
    }
}
