/*
 * Returns a bool telling whether an int count fits the mode named by the string parameter. The
 * parameter is checked before the value, so a bad parameter is reported first.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System.Globalization;

namespace TelbeVo.Converters;

public class StreamOutputListenerDescriptionVisibilityConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (parameter is not string mode)
        {
            throw ConverterException.CreateForInvalidParameterType(this, parameter, typeof(string));
        }

        if (value is not int count)
        {
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(int));
        }

        // For a count of 3, "Single" gives false, "Multi" gives true and "None" gives false. A
        // negative count gives false in every mode. Mode names are case-sensitive, so "single"
        // throws.
        return mode switch
        {
            "Single" => count == 1,
            "Multi" => count > 1,
            "None" => count == 0,
            _ => throw ConverterException.CreateForInvalidParameter(this, parameter, "Single", "Multi", "None")
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
