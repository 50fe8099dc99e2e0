/*
 * Tells whether a bound value's runtime type matches a Type given as the converter parameter,
 * either exactly or by assignability depending on ExactTypeOnly. A null value gives false, and
 * conversion back is not supported.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converter to check if values type is same.
    /// </summary>
    public class IsTypeEqualConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (parameter is not Type paramType)
                return ConverterException.CreateForInvalidParameterType(this, parameter, typeof(Type));

            if (value == null)
                return false;

            var valueType = value.GetType();

            // With ExactTypeOnly false, a derived class or an implemented interface also matches,
            // so a List<int> value matches the parameter typeof(IList). With it true, only the
            // identical runtime type matches.
            return ExactTypeOnly ? valueType == paramType :
                                   valueType.IsAssignableTo(paramType);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public bool ExactTypeOnly
        {
            get => _exactTypeOnly;
            set => _exactTypeOnly = value;
        }
        private bool _exactTypeOnly = false;
    }
}
