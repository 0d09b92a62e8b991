namespace RALMEBEX.App.Helpers;

public static class TimeHelper
{
    /// <summary>
    /// The cards' Persian relative time, such as «۵ دقیقه پیش». A UTC time and the same moment in
    /// local time give the same answer; an unspecified kind counts as UTC, as the API sends it.
    /// </summary>
    public static string ToRelativeTime(DateTime time)
    {
        var utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
        var elapsed = DateTime.UtcNow - utc;

        if (elapsed.TotalMinutes < 1)
            return "لحظاتی پیش";
        if (elapsed.TotalHours < 1)
            return $"{(int)elapsed.TotalMinutes} دقیقه پیش";
        if (elapsed.TotalDays < 1)
            return $"{(int)elapsed.TotalHours} ساعت پیش";
        return $"{(int)elapsed.TotalDays} روز پیش";
    }
}
