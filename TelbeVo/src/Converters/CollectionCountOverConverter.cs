/*
 * Answers whether a collection's Count exceeds a threshold passed as the converter parameter,
 * either as an int or as a numeric string.
 */
using System;
using System.Collections;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that checks if ICollection of count is over int value parameter.
/// </summary>
public class CollectionCountOverConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A string parameter is parsed on each call, so a non-numeric string makes int.Parse
        // throw; for example, a list of 4 items with parameter "3" gives true, and with "4" gives
        // false.
        return value is not ICollection arrayValue ? throw ConverterException.CreateForInvalidValueType(this, value, typeof(IEnumerable)) :
            parameter is string countString ? arrayValue.Count > int.Parse(countString) :
            parameter is not int count ? throw ConverterException.CreateForInvalidParameter(this, parameter, typeof(int)) : arrayValue.Count > count;
    }
    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
