using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converts an object to a bool to control visibility based on null or not.
    /// </summary>
    public sealed class NullToVisibilityConverter : IValueConverter
    {
        static NullToVisibilityConverter()
        {
        }

        /// <summary>
        /// Converts a given object to a bool which is true when the object is not null.
        /// </summary>
        /// <param name="value"> Input object</param>
        /// <param name="targetType"> Target type to convert to</param>
        /// <param name="parameter"> Not used, null</param>
        /// <param name="culture"> Culture info</param>
        /// <returns></returns>
        public object? Convert(object? value, Type targetType, object? parameter,
            CultureInfo? culture)
        {
            // Returns a boolean, not a Visibility value, so it must bind to a boolean property
            // such as IsVisible.
            return value != null;
    
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object? ConvertBack(object? value, Type targetType, object? parameter, 
            CultureInfo? culture)
        {
            // Null cannot be mapped back to an original object, so only one-way bindings are
            // possible.
            throw new NotSupportedException();
        }
    }
}
