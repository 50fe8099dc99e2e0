/*
 * Looks up a display name for a clock master GUID in a names dictionary; the two bound values are
 * the GUID first and the dictionary second.
 */
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;

namespace TelbeVo.Converters;

/// <summary>
/// Converter that converts clock master guid -> name using clock master names dictionary.
/// </summary>
public class ClockDomainNameConverter : IMultiValueConverter
{
    /// <inheritdoc />
    public object? Convert(IList<object?> value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        // A name is returned only when the dictionary holds more than one entry: with a single
        // master the result is the empty string, as it is for an unknown GUID or values of the
        // wrong type.
        return value.Count != 2 ? throw new System.ArgumentException($"Multibinding for {nameof(ClockDomainNameConverter)} must have exactly two values.") :
            value[0] is string masterGuid && value[1] is Dictionary<string, string> masterNames &&
            masterNames.Count > 1 && masterNames.TryGetValue(masterGuid, out string? masterName) ?
            masterName : string.Empty;
    }
}
