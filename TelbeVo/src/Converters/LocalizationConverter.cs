using System;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;

namespace TelbeVo.Converters
{
    /// <summary>
    /// converts the value of a resource request into the translated text
    /// </summary>
    public class LocalizationConverter : IValueConverter
    {
        /// <summary>
        /// Format template with one placeholder for the missing key, so the gap stands out in the
        /// user interface.
        /// </summary>
        private static readonly string _missingLocalizationMessage;

        static LocalizationConverter()
        {
            _missingLocalizationMessage = "!! MISSING TRANSLATION for key {0} !! ";
        }

        /// <summary>
        /// converts the passed resource key into a localized string
        /// </summary>
        /// <param name="value">the resource key which has to be translated</param>
        /// <param name="targetType">the type of the given value. has to be a string</param>
        /// <param name="parameter">additional parameter to pass to the converter</param>
        /// <param name="culture">the culture under which the value is converted</param>
        /// <returns>the translated string matching the value, if no translation was found 
        /// an error message containing the passed value is returned. If the given value is not a string
        /// a <see cref="ConverterException"/> is returned</returns>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {

            // An invalid value type returns the exception object as the binding value instead of
            // throwing, so the binding does not break.
            if (value is not string key)
                return ConverterException.CreateForInvalidValueType(this, value!, typeof(string));

            // A key with no resource entry yields the marker text; for example, key "Title" gives
            // "!! MISSING TRANSLATION for key Title !! ". The culture argument is not passed, so
            // the lookup uses the resource manager's current UI culture.
            return Properties.Resources.ResourceManager.GetString(key) ?? String.Format(_missingLocalizationMessage, key);

        }


        /// <summary>
        /// convert back of the localization is not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
