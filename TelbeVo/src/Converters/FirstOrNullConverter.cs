/*
 * Returns the first element of a bound sequence of reference-type objects, or null when the
 * sequence is empty.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TelbeVo.Converters;

public class FirstOrNullConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IEnumerable<object> binding)
        {
            return binding.FirstOrDefault();
        }
        
        // Null and non-enumerable values throw. A sequence of value types such as List<int> also
        // lands here, since covariance does not apply to it.
        throw new ArgumentException("You must provide enumerable to use this converter");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
