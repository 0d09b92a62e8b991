using System.Globalization;
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.Converters;

/// <summary>
/// Given a signal card, its targets that have a value, joined with « / »; given one value, that value.
/// </summary>
public class SignalTakeProfitConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is SignalItemViewModel item)
            return string.Join(" / ", new[] { item.TakeProfit, item.TakeProfit2, item.TakeProfit3 }.Where(t => t.HasValue));
        return value?.ToString();
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
