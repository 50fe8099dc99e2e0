/*
 * Tests whether a bound int or double is strictly positive and produces a bool. Any other value,
 * including null, goes to ConverterException.CreateForInvalidValueType, and conversion back is not
 * supported.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converter to convert if provided value is greater than zero.
    /// </summary>
    public class IsGreaterThanZeroConverter : IValueConverter
    {
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo culture)
        {
            return value switch
            {
                double doubleValue => doubleValue > 0,
                int intValue => intValue > 0,
                _ => ConverterException.CreateForInvalidValueType(this, value, typeof(int)),
            };
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
