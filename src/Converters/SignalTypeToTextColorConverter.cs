/*
 * Picks the signal type's text colour: one colour for BUY and one for SELL, in any letter case,
 * and a default colour for every other value, including null and non-strings, so it never returns
 * null.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class SignalTypeToTextColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string)?.ToUpperInvariant() switch
        {
            "BUY" => Color.FromArgb("#3DAB6F"),
            "SELL" => Color.FromArgb("#D93B3B"),
            _ => Color.FromArgb("#1A2340")
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
