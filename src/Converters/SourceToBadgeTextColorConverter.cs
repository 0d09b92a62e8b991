/*
 * Picks a source badge's text colour: distinct colours for exactly "ai" and "bot", where case
 * matters, and one shared fallback colour for every other value, including null and non-strings.
 */
using System.Globalization;

namespace RALMEBEX.App.Converters;

public class SourceToBadgeTextColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value as string switch
        {
            "ai" => Color.FromArgb("#8B5CF6"),
            "bot" => Color.FromArgb("#3B82F6"),
            _ => Color.FromArgb("#6B7280")
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
