using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that returns the parameter if value is null or the default value of its type.
/// </summary>
public sealed class DefaultValueConverter : IValueConverter
{
    /// <inheritdoc cref="IValueConverter.Convert"/>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null counts as a default and is replaced by the parameter.
        if (value is null)
        {
            return parameter;
        }
        // An object built without running a constructor gives the all-zero state, so 0, false or
        // an empty struct are replaced by the parameter, while reference types compare by their
        // own Equals.
        if (value is string || value is Array)
        {
            return value;
        }
        object defaultValue = RuntimeHelpers.GetUninitializedObject(value.GetType());
        return value.Equals(defaultValue) ? parameter : value;
    }

    /// <inheritdoc cref="IValueConverter.ConvertBack"/>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
