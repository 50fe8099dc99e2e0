/*
 * Joins a multi-binding's values into one string, one trimmed value per line. Null, empty and
 * whitespace-only values are dropped unless IncludeEmptyLines is set, and the shared Instance
 * never sets it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TelbeVo.Converters;

public class ObjectsToMultilineStringConverter : Avalonia.Data.Converters.IMultiValueConverter
{
    static ObjectsToMultilineStringConverter() => instance = new ObjectsToMultilineStringConverter();
    private static readonly ObjectsToMultilineStringConverter instance;

    private readonly bool includeEmptyLines;

    public static ObjectsToMultilineStringConverter Instance => instance;

    public bool IncludeEmptyLines
    {
        get => includeEmptyLines;
        init => includeEmptyLines = value;
    }

    public object Convert(IList<object> values, Type targetType, object parameter, CultureInfo culture)
    {
        var builder = new StringBuilder();
        foreach (var value in values)
        {
            var line = value?.ToString()?.Trim();
            if (!IncludeEmptyLines && string.IsNullOrEmpty(line))
                continue;
            builder.AppendLine(line);
        }

        if (builder.Length == 0)
            return string.Empty;

        // AppendLine leaves a newline after the last line, so it is cut off: values "a " and "b"
        // give "a", a newline, then "b", with no trailing break.
        builder.Length -= Environment.NewLine.Length;
        return builder.ToString();
    }
}
