/*
 * Maps a bool online flag to the localized Online or Offline label from the resource strings, and
 * exposes a shared Instance for use from markup.
 */
using System;
using System.Globalization;
using TelbeVo.Properties;
using Avalonia.Data;

namespace TelbeVo.Converters;

public class OnlineStateToLabelConverter : Avalonia.Data.Converters.IValueConverter
{
    public static readonly OnlineStateToLabelConverter Instance;
    static OnlineStateToLabelConverter() => Instance = new OnlineStateToLabelConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null passes through as null. Any other non-bool value is reported as a binding error in
        // a BindingNotification rather than thrown.
        if (value == null)
            return null;

        if (value is not bool isOnline)
            return new BindingNotification(new InvalidCastException(), BindingErrorType.Error);

        return isOnline
            ? Resources.MainMenuBar_OnlineButton_Online
            : Resources.MainMenuBar_OnlineButton_Offline;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
