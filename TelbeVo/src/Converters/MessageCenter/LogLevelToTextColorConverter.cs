/*
 * Maps an EventLogLevel to a brush, looked up by key in the running application's resources.
 * Debug, Trace and Info share the purple brush, Warning gets orange and Error gets red. A
 * non-EventLogLevel value throws a ConverterException, and converting back is not supported.
 */
using static Avalonia.Application;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;
using ViewModels.MessageCenter;

namespace TelbeVo.Converters.MessageCenter;

public class LogLevelToTextColorConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not EventLogLevel level)
        {
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(EventLogLevel));
        }

        // The lookup starts from Application.Current. Any value outside the five named members,
        // such as an undefined integer cast to the enum, throws NotImplementedException.
        return level switch
        {
            EventLogLevel.Debug => Current.FindResource("Purple4Brush"),
            EventLogLevel.Trace => Current.FindResource("Purple4Brush"),
            EventLogLevel.Info => Current.FindResource("Purple4Brush"),
            EventLogLevel.Warning => Current.FindResource("Orange4Brush"),
            EventLogLevel.Error => Current.FindResource("Red4Brush"),
            _ => throw new NotImplementedException()
        };
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
