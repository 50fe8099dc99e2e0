using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters
{
    /// <summary>
    /// This converter is used to add two values.
    /// Supported value inputs: int, uint and double.
    /// Supported parameter inputs: int and double. Without a parameter 1 is added.
    /// The result is returned as int.
    /// </summary>
    public class MathAddConverter : IValueConverter
    {

        static MathAddConverter()
        {
        }

        /// <summary>
        /// Outputs value (input one) + parameter (input two)
        /// </summary>
        /// <param name="value"> Input one</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Input two as int or double, 1 if not passed</param>
        /// <param name="culture">Culture for conversion</param>
        /// <returns></returns>
        /// <exception cref="ConverterException">If value or parameter are not supported</exception>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // A missing parameter defaults to 1, so the converter increments the value.
            if (parameter == null)
                parameter = 1;

            double? v = null;
            double? p = null;

            switch (value)
            {
                case int valueInt:
                    {
                        v = valueInt;
                        break;
                    }
                case uint valueUInt:
                    {
                        v = valueUInt;
                        break;
                    }
                case double valueDouble:
                    {
                        v = valueDouble;
                        break;
                    }
            }

            // A parameter given as a string, such as a XAML literal, matches no case and leads to
            // the exception below.
            switch (parameter)
            {
                case int paramInt:
                    {
                        p = paramInt;
                        break;
                    }
                case double paramDouble:
                    {
                        p = paramDouble;
                        break;
                    }
            }

            double? result = 0;

            // Both operands must have matched a case above; otherwise the conversion throws
            // instead of returning a binding error value.
            if (v.HasValue && p.HasValue)
            {
                result = v.Value + p.Value;
            }
            else
            {
                throw new ConverterException("MathAddConverter requires `int` or `double` as value and parameter.");
            }

            // The double sum is truncated toward zero, for example 2 + 1.7 gives 3 and -2.5 + 0
            // gives -2, so fractional parameters lose precision.
            return (int)result.Value;
        }

        /// <summary>
        /// Convert back - This is not possible with this converter due to missing parameter during conversion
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
