/*
 * Picks a status badge's background. TARGET_1, TARGET_2, FULL_TARGET and CLOSED_TP share one
 * colour, and CLOSED_SL, ACTIVE and WAITING each have their own. Anything else, CANCELLED and null
 * included, gets the fallback, and matching is case-sensitive.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class StatusToBadgeBgConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value as string switch
        {
            "TARGET_1" or "TARGET_2" or "FULL_TARGET" or "CLOSED_TP" => Color.FromArgb("#E8F5E9"),
            "CLOSED_SL" => Color.FromArgb("#FFEBEE"),
            "ACTIVE" => Color.FromArgb("#E3F2FD"),
            "WAITING" => Color.FromArgb("#FEF3C7"),
            _ => Color.FromArgb("#F3F4F6")
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
