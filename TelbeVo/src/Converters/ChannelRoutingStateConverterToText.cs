/*
 * Maps a ChannelRoutingState to a localized description from Resources for display; input of any
 * other type throws, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Properties;
using ViewModels.ChannelBasedRouting;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that returns ChannelRoutingStateEnum as description text
/// </summary>
public class ChannelRoutingStateConverterToText : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Only the four states listed in the switch produce text; every other state leaves this
        // null, and null is returned.
        string? result;
        if (value is ChannelRoutingState channelRoutingState)
        {
            // Each listed state has its own resource string, so adding a state needs both a new
            // case and a new resource entry to be described.
            result = channelRoutingState switch
            {
                ChannelRoutingState.NoDeviceSelected => Resources.ChannelRoutingState_NoDeviceSelected,
                ChannelRoutingState.SameDeviceSelected => Resources.ChannelRoutingState_SameDeviceSelected,
                ChannelRoutingState.DifferentNumberOfClustersOrStreams => Resources.ChannelRoutingState_DifferentNumberOfClustersOrStreams,
                ChannelRoutingState.DifferentStreamFormats => Resources.ChannelRoutingState_DifferentStreamFormats,
                _ => null,
            };
        }
        else
        {
            // Unlike an unlisted state, a value that is not a ChannelRoutingState, null included,
            // is treated as a binding error and throws.
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(ChannelRoutingState));
        }
        return result;
    }

    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
