/*
 * Widens a popup's minimum width so its drop shadow fits, adding the PopupUtils shadow margin once
 * on the left and once on the right.
 */
using System;
using System.Globalization;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Utils;

namespace TelbeVo.Converters;

public class PopupMinWidthWithDropShadowConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not a double gives the object built by ConverterException, which is
        // returned, not thrown.
        if (value is not double minWidth)
            return ConverterException.CreateForInvalidValueType(this, value, typeof(double));

        // A minimum width of 200 gives 200 plus twice the default shadow margin.
        return minWidth + 2d * PopupUtils.DefaultShadowMargin;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
