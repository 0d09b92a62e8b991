/*
 * Gives the signal badge's background: one fixed colour each for BUY and SELL, matched in any
 * letter case, and transparent for anything else, including null and non-string values.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class SignalTypeToBadgeBgConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string)?.ToUpperInvariant() switch
        {
            "BUY" => Color.FromArgb("#E3F4EA"),
            "SELL" => Color.FromArgb("#FBE4E4"),
            _ => Colors.Transparent
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
