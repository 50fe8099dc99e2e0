/*
 * Binds a double to a pixel GridLength of the same size, passing the number through unchanged.
 */
using Avalonia.Controls;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters;

public class DoubleToGridLengthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is double width)
        {
            double correctedWidth = width;

            return new GridLength(correctedWidth);
        }
        
        // Non-double input, including null, returns the object built by
        // ConverterException.CreateForInvalidValueType rather than throwing.
        return ConverterException.CreateForInvalidValueType(this, value, typeof(double));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
