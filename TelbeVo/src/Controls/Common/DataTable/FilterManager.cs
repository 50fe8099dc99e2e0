using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// The filtering a <see cref="DataTable"/> does when no delegate of its own is set.
/// </summary>
public static class FilterManager
{
    /// <summary>
    /// Keeps an item when each filter accepts the value at its member path: a text filter is
    /// found in the value's text (case aside), a list filter holds the value, any other filter
    /// equals it. An empty filter accepts all.
    /// </summary>
    public static bool DefaultFilterDelegate(IDictionary<string, object> filters, object item) =>
        filters.All(filter => Accepts(filter.Value, ValueAt(filter.Key, item)));

    private static bool Accepts(object filter, object value) => filter switch
    {
        null => true,
        string text => text.Length == 0 || (value?.ToString() ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase),
        IEnumerable values => values.Cast<object>().Any(allowed => Equals(allowed, value) || Equals(allowed?.ToString(), value?.ToString())),
        _ => Equals(filter, value),
    };

    private static object ValueAt(string path, object item)
    {
        object value = item;
        foreach (string name in (path ?? string.Empty).Split('.', StringSplitOptions.RemoveEmptyEntries))
            value = value?.GetType().GetProperty(name)?.GetValue(value);
        return value;
    }
}
