using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that converts start and end channel indexes -> channel range string for brief channel infos
/// </summary>
public class ChannelGroupRangeTextConverter : IMultiValueConverter
{

    /// <inheritdoc />
    public object? Convert(IList<object?> input, Type targetType, object? parameter, CultureInfo culture)
    {
        // Indexes are zero based but shown from one: 0 and 0 give "1", 0 and 7 give "1-8"; a
        // non-int value gives an empty string.
        return input.Count != 2 ? throw ConverterException.CreateForInvalidParametersCount(this, input.Count, 2) :
            input[0] is int startChannel && input[1] is int endChannel ?
            (startChannel == endChannel ? $"{1 + startChannel}" : $"{1 + startChannel}-{1 + endChannel}") : string.Empty;
    }
}
