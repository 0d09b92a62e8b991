using System.Globalization;

namespace RALMEBEX.App.Converters;

/// <summary>
/// A signal's entry is text, a price or a range: shown as given, «-» when blank.
/// </summary>
public class EntryPriceConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => string.IsNullOrWhiteSpace(value as string) ? "-" : value!;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
