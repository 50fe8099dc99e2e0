/*
 * Reports as a bool whether a binding value's text contains at least one non-whitespace character.
 * The shared Instance can be reused instead of creating new converters.
 */
using Avalonia.Data.Converters;
using System.Globalization;

namespace TelbeVo.Converters;

public class StringHasNonWhiteSpaceCharactersConverter : IValueConverter
{
    public static readonly StringHasNonWhiteSpaceCharactersConverter Instance = new();

    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null, "" and "   " give false. Non-string values are tested through ToString, so 5 gives
        // true.
        return !string.IsNullOrWhiteSpace(value == null ? null : value.ToString());
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
