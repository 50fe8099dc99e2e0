/*
 * Turns an EventLogLevel binding value into a bool that is true when the level's enum name equals
 * the string binding parameter. A value that is not an EventLogLevel, or a parameter that is not a
 * string, throws a ConverterException.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;
using ViewModels.MessageCenter;

namespace TelbeVo.Converters.MessageCenter;

public class IsLogLevelConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not EventLogLevel level)
        {
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(EventLogLevel));
        }

        if (parameter is not string parameterString)
        {
            throw ConverterException.CreateForInvalidValueType(this, parameter, typeof(string));
        }

        // The match ignores case, so the parameter "warning" gives true for EventLogLevel.Warning.
        return level.ToString().Equals(parameterString, StringComparison.InvariantCultureIgnoreCase);
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
