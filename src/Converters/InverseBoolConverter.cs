/*
 * Flips a boolean for binding; both directions negate, so each undoes the other.
 */
using System;

namespace RALMEBEX.App.Converters;

public class InverseBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Unboxing throws when value is null or not a bool.
        return !(bool)value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return !(bool)value;
    }
}
