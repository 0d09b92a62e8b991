/*
 * Turns each of the eight upper-case status codes into a Persian label. Matching is exact, so a
 * lower-case code or an unknown value is shown unchanged, and null becomes an empty string. Unlike
 * the badge colour converters, it gives CANCELLED a label of its own.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

/// <summary>
/// A signal's status as the status sheet names it.
/// </summary>
public class StatusToBadgeTextConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value as string switch
        {
            "WAITING" => "در انتظار ورود",
            "ACTIVE" => "فعال",
            "TARGET_1" => "تارگت ۱",
            "TARGET_2" => "تارگت ۲",
            "FULL_TARGET" => "فول تارگت",
            "CANCELLED" => "لغو شده",
            "CLOSED_TP" => "تارگت",
            "CLOSED_SL" => "استاپ",
            _ => value ?? string.Empty
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
