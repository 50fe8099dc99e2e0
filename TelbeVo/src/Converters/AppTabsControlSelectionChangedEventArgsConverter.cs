/*
 * Turns a MainWindow.AppTabsControlSelectionChangedEventArgs into its ChangedByKeyboard flag for
 * one-way bindings; ConvertBack is not supported and throws.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using TelbeVo.Controls;

namespace TelbeVo.Converters;
/// <summary>
/// Converter that converts MainWindow.AppTabsControlSelectionChangedEventArgs -> whether the selection was changed by keyboard
/// </summary>
public class AppTabsControlSelectionChangedEventArgsConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Any other input, null included, yields null rather than false, so the binding gets no
        // value instead of a negative answer.
        return value is MainWindow.AppTabsControlSelectionChangedEventArgs selectionChangedEventArgs ? selectionChangedEventArgs.ChangedByKeyboard : null;
    }

    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException("This converter does not support ConvertBack");
}
