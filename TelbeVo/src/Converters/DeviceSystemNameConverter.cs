/*
 * Turns a DeviceSystemInfo or DeviceSystem into display text. For the default id it shows
 * DeviceSystem.DefaultSystemName instead of the stored name. Any other value yields the
 * parameter's string, or the value itself when no parameter is given. Converting back is not
 * supported.
 */
using Avalonia.Data.Converters;
using Model;
using Model.SystemId;
using System;
using System.Globalization;

namespace TelbeVo.Converters;

public class DeviceSystemNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is DeviceSystemInfo deviceSystemInfo)
        {
            if (deviceSystemInfo.Id == DeviceSystemId.DefaultId)
            {
                return DeviceSystem.DefaultSystemName;
            }

            return deviceSystemInfo.Name;
        }

        if (value is DeviceSystem deviceSystem)
        {
            if (deviceSystem.Id == DeviceSystemId.DefaultId)
            {
                return DeviceSystem.DefaultSystemName;
            }
            
            return deviceSystem.Name;
        }

        // A null value with no parameter returns null.
        return parameter?.ToString() ?? value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
