/*
 * Maps a value to a bool by comparing it with configured TrueValue and FalseValue objects, and
 * maps a bool back to one of them; both objects are set once through init accessors.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;

namespace TelbeVo.Converters;
/// <summary>
/// Converter that returns True or False value based on another value
/// </summary>
public class BoolToValueConverter : IValueConverter
{
    /// <summary>
    /// Backing fields for the init-only properties, fixed once the converter is constructed.
    /// </summary>
    private readonly object? trueValue, falseValue;

    /// <inheritdoc cref="Avalonia.Data.Converters.IValueConverter.Convert"/>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        TrueValue.Equals(value) ? true :
        FalseValue.Equals(value) ? false :
        throw new InvalidValuesException(value ?? new object(), FalseValue, TrueValue);
    /// <inheritdoc cref="Avalonia.Data.Converters.IValueConverter.ConvertBack"/>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is bool boolValue && boolValue ? TrueValue : FalseValue;

    public object? FalseValue { get => falseValue; init => falseValue = value; }
    /// <summary>
    /// Convert checks this before FalseValue, so a value equal to both yields true; a value
    /// matching neither throws InvalidValuesException.
    /// </summary>
    public object? TrueValue { get => trueValue; init => trueValue = value; }
}
