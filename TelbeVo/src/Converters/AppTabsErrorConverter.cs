/*
 * Reports whether a tab has errors by picking an IAppTab and an AppTabErrors out of the bound
 * values, whatever their order, and asking the errors object about that tab.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia.Data.Converters;
using ViewModels;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Converters;
/// <summary>
/// Converter that checks IAppTab object errors and returns bool
/// </summary>
public class AppTabsErrorConverter : IMultiValueConverter
{
    /// <inheritdoc />
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // Only the first match of each type is used; extra values of the same type are ignored.
        IAppTab? tab = values.OfType<IAppTab>().FirstOrDefault();
        AppTabErrors? errors = values.OfType<AppTabErrors>().FirstOrDefault();
        // If either one is absent the result is false, so a partly resolved binding shows no
        // error.
        return tab is null || errors is null ? false : errors.HasError(tab);
    }
}
