using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converter for comparing two values for equality.
    /// </summary>
    public class IsEqualConverter : IMultiValueConverter
    {
        private static readonly IsEqualConverter _converter;

        public static IsEqualConverter Instance => _converter;

        /// <summary>
        /// Comparison uses value equality via object.Equals, so two boxed equal numbers or
        /// enums compare equal even when they are distinct instances.
        /// </summary>
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            // Fewer than two values throws instead of returning a result, unlike the other
            // converters.
            if (values.Count <= 1)
                throw new ArgumentException("IsEqualConverter must have at least 2 values to compare but it has " + values.Count);

            return values.Skip(1)
                .All(v => Equals(v, values[0]));
        }

        static IsEqualConverter()
        {
            _converter = new IsEqualConverter();
        }
    }
}
