/*
 * Picks the first non-null entry of a multi-binding, or null when all entries are null or there
 * are none. Instance shares a single converter.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TelbeVo.Converters;

public class FirstNonNullMultiConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture) =>
        values.FirstOrDefault(value => value != null, null);

    public static FirstNonNullMultiConverter Instance { get; } = new();
}
