/*
 * Picks a status badge's text colour with the same grouping as StatusToBadgeBgConverter. The four
 * target statuses share one colour, and CLOSED_SL, ACTIVE and WAITING each get their own. Every
 * other value, CANCELLED and null included, gets the fallback, matched in exact case only.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class StatusToBadgeTextColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value as string switch
        {
            "TARGET_1" or "TARGET_2" or "FULL_TARGET" or "CLOSED_TP" => Color.FromArgb("#16A34A"),
            "CLOSED_SL" => Color.FromArgb("#C62828"),
            "ACTIVE" => Color.FromArgb("#1565C0"),
            "WAITING" => Color.FromArgb("#D97706"),
            _ => Color.FromArgb("#6B7280")
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
