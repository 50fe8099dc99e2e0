/*
 * Changes the letter case of a value's text as named by the string parameter: "upper", "lower" or
 * "title". A null value passes through as null before the parameter is checked. A non-string
 * parameter or target type throws a ConverterException.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System.Globalization;

namespace TelbeVo.Converters;

public class TextCaseConverter : IValueConverter
{
    public static readonly TextCaseConverter Instance = new() ;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        if (parameter is not string param || !targetType.IsAssignableTo(typeof(string)))
        {
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(string));
        }

        // All three modes use the current culture. ToTitleCase leaves words that are entirely
        // capitals unchanged, so "hello WORLD" becomes "Hello WORLD". Parameter names are
        // case-sensitive.
        return param switch
        {
            "upper" => value?.ToString()?.ToUpper(),
            "lower" => value?.ToString()?.ToLower(),
            "title" => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value?.ToString() ?? string.Empty),
            _ => throw ConverterException.CreateForInvalidParameter(this, parameter, "upper", "lower", "title")
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
