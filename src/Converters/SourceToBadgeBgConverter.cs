/*
 * Picks a source badge's background: one colour each for exactly "ai" and "bot". Matching is
 * case-sensitive, so "AI" falls through to transparent, like any other value or null.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class SourceToBadgeBgConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value as string switch
        {
            "ai" => Color.FromArgb("#F0DDF6"),
            "bot" => Color.FromArgb("#DBEAFE"),
            _ => Colors.Transparent
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
