using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters
{
    /// <summary>
    /// This converter is used when the value is to be divided by two.
    /// </summary>
    public class MathHalfConverter : IValueConverter
    {
        static MathHalfConverter()
        {
        }

        /// <summary>
        /// Convert an input to its half
        /// </summary>
        /// <param name="value">To be halfed value</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Not used and therefore null</param>
        /// <param name="culture">Culture info used for conversion</param>
        /// <returns></returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            double currentValue;

            switch (value)
            {
                // Only double is accepted; an int such as 10 is rejected rather than widened.
                case double _:
                    {
                        currentValue = (double)value;
                        break;
                    }
                default:
                    // The exception is returned as the binding value rather than thrown.
                    return ConverterException.CreateForInvalidValueType(this, value!, typeof(double));
            }

            // Floating-point halving keeps fractions, for example 5.0 gives 2.5.
            return currentValue / 2;
        }

        /// <summary>
        /// Not supported due to missing parameter.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
