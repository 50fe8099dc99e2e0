using System;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;

namespace TelbeVo.Converters
{
    /// <summary>
    /// This converter converts an input into a number which is not larger that a maximum number and not smaller that 
    /// a minimum number. 
    /// Supported conversions:
    /// value is int => int output
    /// any other value is returned unchanged
    /// </summary>
    public class NumberLimitConverter : IValueConverter
    {
        /// <summary>
        /// Minimum value
        /// </summary>
        public int Min { private get; init; }

        /// <summary>
        /// Maximum value
        /// </summary>
        public int Max { private get; init; }

        static NumberLimitConverter()
        {
        }

        /// <summary>
        /// Converts an input to a limited int value
        /// </summary>
        /// <param name="value">the value to limit into a range</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Parameter string, not used / null</param>
        /// <param name="culture">Culture Info, not used</param>
        /// <returns></returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Values of other numeric types such as double or long pass through without clamping.
            if (value is int number)
            {
                // Max is checked first, so if Min is greater than Max every int is clamped to Max;
                // for example, Min 10 and Max 5 turn 7 into 5.
                if(Max < number)
                    return Max;

                if(Min > number)
                    return Min;
            }

            return value;
        }

        /// <summary>
        /// Using convert back is currently not possible so this throws an exception when being used.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("This converter does not support ConvertBack");
        }
    }
}
