using System;
using Avalonia.Data.Converters;
using TelbeVo.Controls.Network;
using TelbeVo.Converters.Exceptions;
using ViewModels.Utils;

namespace TelbeVo.Converters
{
    /// <summary>
    /// This converter hacks a HotKeyCommand into a NetworkDiagramZoomToFitEventArgsConverter event args.
    /// It is required to zoom to fit with a hotkey.
    /// </summary>
    public class NetworkDiagramZoomToFitEventArgsConverter : IValueConverter
    {

        static NetworkDiagramZoomToFitEventArgsConverter()
        {
        }


        /// <summary>
        /// Converts a zoom to fit event arg into a hot key command
        /// </summary>
        /// <param name="value"> Event arguments of the zoom to fit event arguments containing information if the zoom event was triggered per hotkey or wheel click (the second thing is currently not supported)</param>
        /// <param name="targetType">Target Type to convert to, currently not used </param>
        /// <param name="parameter">Parameter info, currently not supported</param>
        /// <param name="culture">Culture info for conversion, currently not supported</param>
        /// <returns>Hot key command arguments if the zoom was triggered per hotkey, otherwise null</returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Any other value type, including null, yields null instead of an error.
            if(value is not NetworkDiagramZoomToFitEventArgs networkDiagramZoomToFitEventArgs)
                return null;

            // Hotkeys only work when the palette is focused!
            if (networkDiagramZoomToFitEventArgs.IsFromHotkey)
                return new HotKeyCommandArgs(null);

            // Non-hotkey zoom events produce null, so the bound command receives no arguments.
            return null;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("This converter does not support ConvertBack");
        }
    }
}
