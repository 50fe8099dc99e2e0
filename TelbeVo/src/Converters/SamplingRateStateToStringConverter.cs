/*
 * Chooses the tooltip text that explains a device's sampling-rate state, using localized resource
 * strings. Error states take precedence over warnings. A state that is neither an error nor a
 * warning gives null, so no text is produced.
 */
using System;
using System.Globalization;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Properties;
using ViewModels.Devices;

namespace TelbeVo.Converters;

public class SamplingRateStateToStringConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DeviceSamplingRateState state)
            return ConverterException.CreateForInvalidValueType(this, value, typeof(DeviceSamplingRateState));

        // Error causes are checked in a fixed order. An unselected audio unit wins over stream
        // problems, and streams that do not support the rate win over streams with no rate
        // selected.
        if (state.IsError)
        {
            if (state.AudioUnitState == AudioUnitSamplingRateState.NotSelected)
                return Resources.DevicesTab_SamplingRate_ToolTip_AudioUnitNotSelected;

            if (state.StreamsState == StreamsSamplingRateState.SomeNotSupporting)
                return Resources.DevicesTab_SamplingRate_ToolTip_SomeOutStreamsNotSupporting;

            if (state.StreamsState == StreamsSamplingRateState.SomeNotSelected)
                return Resources.DevicesTab_SamplingRate_ToolTip_SomeOutStreamsNotSelected;

            // An error state with none of the known causes falls back to a fixed English message
            // that is not localized.
            return "Unknown error - please report it to developers";
        }

        // Reached only when IsError is false.
        if (state.IsWarning)
            return Resources.DevicesTab_SamplingRate_ToolTip_NotSupported;

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
