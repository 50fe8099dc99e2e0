using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Model.Controller;

namespace TelbeVo.Converters;
/// <summary>
/// Converter that converts values of ClockDomainLeaderState into boolean.
/// </summary>
public class ClockDomainClassConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is ClockDomainLeaderState clockDomainLeaderState && parameter is string parameterString ?
            clockDomainLeaderState.ToString().ToLowerInvariant().Equals(parameterString.ToLowerInvariant()) :
            new ArgumentException("Invalid type of value.", nameof(value));

    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
