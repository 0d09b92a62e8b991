/*
 * Shows BUY and SELL as Persian words, matched in any letter case; any other value passes through
 * unchanged, and null becomes an empty string.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class SignalTypeToBadgeTextConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string)?.ToUpperInvariant() switch
        {
            "BUY" => "خرید",
            "SELL" => "فروش",
            _ => value ?? string.Empty
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
