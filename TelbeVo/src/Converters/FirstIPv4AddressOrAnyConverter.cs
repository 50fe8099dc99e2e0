using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace TelbeVo.Converters;

public class FirstIPv4AddressOrAnyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IEnumerable<IPAddress> addressesEnumerable)
        {
            // Just give them the first ipv4 address, fall back on the first if there was no IPV4 address
            return addressesEnumerable.FirstOrDefault(address => address?.AddressFamily == AddressFamily.InterNetwork) ?? addressesEnumerable.FirstOrDefault();
        }

        // No interface selected: no address to show.
        if (value is null)
            return null;

        throw new ArgumentException("You must provide enumerable to use this converter");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
