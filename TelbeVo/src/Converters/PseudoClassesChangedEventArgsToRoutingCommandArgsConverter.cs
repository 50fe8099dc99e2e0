/*
 * Turns a pseudo-class change on a control into arguments for a routing style command. It pairs
 * the routing item from the control's data context with the pseudo-class name and its new value.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Data.Converters;
using TelbeVo.Controls.Common.NavigliGraph;
using ViewModels.ChannelBasedRouting;

namespace TelbeVo.Converters;

public class PseudoClassesChangedEventArgsToRoutingCommandArgsConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Returns null, with no binding error, when the value is not such event args or when the
        // control's data context is not an IRoutingItem.
        if (value is not PseudoClassesChangedEventArgs args)
            return null;

        if (args.Control.DataContext is not IRoutingItem routingItem)
            return null;

        return new RoutingItemStyleChangedCommandArgs(routingItem, args.Name, args.Value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
