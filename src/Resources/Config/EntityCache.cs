namespace RALMEBEX.App.Resources.Config;

/// <summary>
/// Tells open screens that stored data changed, so lists can reload.
/// </summary>
public static class EntityCache
{
    public static event Action? DataChanged;

    public static void NotifyDataChanged() => DataChanged?.Invoke();
}
