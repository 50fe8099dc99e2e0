/*
 * Produces the display text for the routing matrix's device selection from the list of selected
 * devices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Properties;
using ViewModels.CommonObservables;

namespace TelbeVo.Converters;

public class RoutingSelectedDeviceNameConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value must be a list of ObservableDevice; otherwise the object built by
        // ConverterException is returned, not thrown.
        if (value is not IList<ObservableDevice> devices)
            return ConverterException.CreateForInvalidValueType(this, value, typeof(IList<ObservableDevice>));

        // No selection gives null and one device gives its name. Three devices, for example, put
        // the count 3 into the localized multiselection format string.
        if (devices.Count == 0)
            return null;

        if (devices.Count == 1)
            return devices[0].Name;

        return string.Format(Resources.Routing_Matrix_Multiselection, devices.Count);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
