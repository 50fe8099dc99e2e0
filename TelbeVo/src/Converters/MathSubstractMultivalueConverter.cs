using Avalonia;
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using TelbeVo.Converters.Exceptions;
using System.Linq;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Multivalue converter  to subtract the second value from the first one. 
    /// Only values convertable to double are supported.
    /// </summary>
    public class MathSubstractMultivalueConverter : IMultiValueConverter
    {
        static MathSubstractMultivalueConverter()
        {
        }

        /// <summary>
        /// Converts to values into a single one
        /// </summary>
        /// <param name="values">Two values. Has to be in the order value one and value two </param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Currently not supported and therefore null</param>
        /// <param name="culture">Culture info to be used for conversion</param>
        /// <returns> Resulting value, an empty string if one of the values is unset </returns>
        /// <exception cref="ArgumentException">If the input counts are invalid or the values are not parsable </exception>
        public object? Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count != 2)
                throw new ArgumentException("Only two values are currently supported by MathSubstractMultivalueConverter.");

            // An unset input yields an empty string instead of a number, so the target must accept
            // that.
            if (values[0] is UnsetValueType || values[1] is UnsetValueType)
                return string.Empty;

            bool parsed1;
            bool parsed2;

            double value1;
            double value2;

            // Values are round-tripped through ToString and parsed with the current thread
            // culture, so a double whose text uses a different decimal separator may fail to
            // parse; a null value also fails.
            parsed1 = double.TryParse(values[0]?.ToString(), out value1);
            parsed2 = double.TryParse(values[1]?.ToString(), out value2);

            // Unlike the unset case, unparsable input throws.
            if (!parsed1 || !parsed2)
                throw new ArgumentException("Provided values must be " + typeof(double).Name + " parsable.");

            // Example: 120 and 20 give 100.0; negative results are not clamped.
            return value1 - value2;
        }
    }
}
