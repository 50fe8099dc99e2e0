/*
 * Reports whether a bound enum value equals the enum passed as converter parameter, optionally
 * inverted by Negate. Converting back returns the parameter for true. A null value or parameter
 * gives false, and a value whose type differs from the parameter's is reported through
 * ConverterException.CreateForInvalidParameterType.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters
{
    /// <summary>
    /// Converter for from T:System.Enum to System.Boolean.
    /// </summary>
    public class IsEqualEnumConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (parameter == null)
                return false;

            if (value == null)
                return false;

            if (!value.GetType().IsEnum || value.GetType() != parameter.GetType())
                return ConverterException.CreateForInvalidParameterType(this, parameter, typeof(Enum));

            // XOR with Negate flips the outcome, so equal values give false when Negate is true.
            return Equals(value, parameter) ^ Negate;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is bool isEqual && isEqual)
                return parameter;

            // For false, a value-type parameter yields its default, which for an enum is the
            // member with numeric value 0. A reference-type or null parameter yields null.
            var parameterType = parameter?.GetType();
            if (parameterType != null && parameterType.IsValueType)
                return Activator.CreateInstance(parameterType);

            return null;
        }

        public bool Negate
        {
            get => _negate;
            set => _negate = value;
        }

        /// <summary> Flag whether the signal should be inverted. </summary>
        private bool _negate = false;
    }
}
