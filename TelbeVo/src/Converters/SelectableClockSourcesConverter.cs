/*
 * Narrows a sequence of clock sources to the selectable ones, keeping internal and external
 * sources and dropping every other type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelbeVo.Converters.Exceptions;
using Model.Controller;

namespace TelbeVo.Converters;

public class SelectableClockSourcesConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null source gives an empty list rather than reaching the type check below, which null
        // would fail.
        if (value == null)
            return new List<ClockSource>();

        if (value is not IEnumerable<ClockSource> clockSources)
            return ConverterException.CreateForInvalidValueType(this, value, typeof(IEnumerable<ClockSource>));

        // Where is lazy, so the filter runs each time the result is enumerated and reads the
        // source sequence as it is at that moment.
        return clockSources.Where(source => source.Type == ClockSourceType.Internal || source.Type == ClockSourceType.External);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
