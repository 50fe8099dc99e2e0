/*
 * Shows a stream as its parent device's name, then " - ", then the stream's common name. Any value
 * that is not an ObservableStream, null included, gives null, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using ViewModels.CommonObservables;

namespace TelbeVo.Converters;

public class ObservableStreamToEntityNameAndNameConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ObservableStream stream)
            return null;

        return stream.ParentDevice.Name + " - " + stream.CommonName;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
