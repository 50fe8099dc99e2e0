/*
 * Picks the column width for the CBR talker channel group from a visibility flag and two widths,
 * returning a pixel GridLength.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters;
/// <summary>
/// Converter that converts visibility and widths -> Columns Width for CBR Talker Channel group
/// </summary>
public sealed class CbrTalkerChannelColumnWidthMultivalueConverter : IMultiValueConverter
{
    /// <inheritdoc/>
    public object? Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        // The three values are positional: visibility, fallback width, then channel column width.
        if (values.Count != 3)
        {
            throw new ArgumentException("Multibinding for CbrTalkerChannelColumnWidthMultivalueConverter must have exactly three values.");
        }

        // These casts throw if a bound value is null or not of the expected type.
        bool isVisible = (bool)values[0]!;
        double width = (double)values[1]!;
        double channelColumnWidth = (double)values[2]!;

        // For example, true, 40 and 120 give a 120-pixel column; false with the same widths gives
        // 40.
        return isVisible ? new GridLength(channelColumnWidth) : new GridLength(width);
    }
}
