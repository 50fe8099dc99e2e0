/*
 * Turns a collection of incompatibility reasons into display text: each item is turned into a
 * string and put on its own line under a fixed heading. An empty collection gives a hint only when
 * App.Current.IsDebug is set. Conversion back is not supported.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converter to convert reasons for incompability of Device to a joined string.
    /// </summary>
    public class IncompabilityReasonsListConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not ICollection incompabilityReasons)
                return ConverterException.CreateForInvalidValueType(this, value, typeof(IEnumerable));

            // With no reasons and IsDebug false the result is null, so a bound text shows nothing.
            if (incompabilityReasons.Count == 0)
                return App.Current.IsDebug ? Properties.Resources.DevicesTab_NonMilan_Hint : null;

            var reasonsStr = string.Join('\n', incompabilityReasons.Cast<object?>());
            return "Incompability reasons:\n" + reasonsStr;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
