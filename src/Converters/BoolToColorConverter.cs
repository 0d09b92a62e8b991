using System.Globalization;

namespace RALMEBEX.App.Converters;

/// <summary>
/// ConverterParameter "#rrggbb|#rrggbb": the first colour for true, the second for false.
/// </summary>
public class BoolToColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var colors = (parameter as string ?? "#000000|#000000").Split('|');
        return Color.FromArgb(value is true ? colors[0] : colors[^1]);
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
