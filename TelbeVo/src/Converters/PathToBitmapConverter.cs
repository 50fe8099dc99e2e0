/*
 * Loads a bitmap from an application asset whose location is given as a URI string.
 */
using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace TelbeVo.Converters;

public class PathToBitmapConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Non-string values, null included, become a binding error notification.
        if (value is not string path)
            return new BindingNotification(new InvalidCastException(), BindingErrorType.Error);

        // new Uri needs an absolute URI string and throws UriFormatException on a relative one;
        // the opened asset stream is decoded by Bitmap.
        return new Bitmap(AssetLoader.Open(new Uri(path)));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
