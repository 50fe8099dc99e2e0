/*
 * Shows a bool as the localized yes or no text from the Resources class. Null and non-bool values
 * count as false and give the no text.
 */
using Avalonia.Data.Converters;
using TelbeVo.Properties;
using System;
using System.Globalization;

namespace TelbeVo.Converters;

public class YesNoConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool && (bool)value ? Resources.Text_Yes : Resources.Text_No;
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
