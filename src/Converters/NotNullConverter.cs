/*
 * Turns a bound value into true when it is present: a string only if it holds non-blank text, and
 * anything else if it is not null.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class NotNullConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
