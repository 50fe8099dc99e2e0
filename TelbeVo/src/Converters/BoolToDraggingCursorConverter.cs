using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Input;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that converts bool to Cursor object
/// </summary>
public class BoolToDraggingCursorConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is bool isChecked and true ? new Cursor(StandardCursorType.SizeAll) : null;
    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
