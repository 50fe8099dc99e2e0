/*
 * Maps a bool online flag to a brush found in the current application's resources, the green brush
 * for online and the red brush for offline, and exposes a shared Instance.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace TelbeVo.Converters;

public class OnlineStateToColourConverter : Avalonia.Data.Converters.IValueConverter
{
    public static readonly OnlineStateToColourConverter Instance;
    static OnlineStateToColourConverter() => Instance = new OnlineStateToColourConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
            return null;

        // A non-null value that is not a bool is reported to the binding as an
        // InvalidCastException inside a BindingNotification rather than thrown.
        if (value is not bool isOnline)
            return new BindingNotification(new InvalidCastException(), BindingErrorType.Error);

        // If there is no current application, both branches give null.
        return isOnline
            ? App.Current?.FindResource("Green4Brush")
            : App.Current?.FindResource("Red4Brush");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
