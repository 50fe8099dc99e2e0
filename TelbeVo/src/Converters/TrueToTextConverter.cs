/*
 * Returns the binding parameter when the value is boolean true. Otherwise, including for null or
 * non-bool values, it returns an empty string.
 */
using Avalonia.Data.Converters;
using System.Globalization;

namespace TelbeVo.Converters;

public class TrueToTextConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool && (bool)value ? parameter : string.Empty;
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
