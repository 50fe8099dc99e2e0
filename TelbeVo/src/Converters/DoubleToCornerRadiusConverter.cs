using Avalonia;
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using System;
using System.Globalization;

namespace TelbeVo.Converters;

/// <summary>
/// Negative values, NaN and non-double values are not converted; the binding receives an error
/// result instead.
/// </summary>
public class DoubleToCornerRadiusConverter : IValueConverter
{
    /// <summary>
    /// NaN means the corner is not forced and takes half of the bound value; any other value
    /// replaces it outright.
    /// </summary>
    public double ForceTopLeft { get; set; } = double.NaN;
    public double ForceTopRight { get; set; } = double.NaN;
    public double ForceBottomLeft { get; set; } = double.NaN;
    public double ForceBottomRight { get; set; } = double.NaN;

    /// <summary>
    /// Example: a value of 20 with only ForceTopLeft set to 0 gives corners of 0, 10, 10, 10.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Make sure the double is either positive or 0
        if (value is double cornerRadius and >= 0)
        {
            // Corners that are not forced get half of the given value
            double topLeft = double.IsNaN(ForceTopLeft) ? cornerRadius / 2 : ForceTopLeft;
            double topRight = double.IsNaN(ForceTopRight) ? cornerRadius / 2 : ForceTopRight;
            double bottomLeft = double.IsNaN(ForceBottomLeft) ? cornerRadius / 2 : ForceBottomLeft;
            double bottomRight = double.IsNaN(ForceBottomRight) ? cornerRadius / 2 : ForceBottomRight;
            
            // The order of corner radius is { TopLeft, TopRight, BottomRight, BottomLeft }
            return new CornerRadius(topLeft, topRight, bottomRight, bottomLeft);
        }
        
        // It's not valid. Send back an error explaining that
        return ConverterException.CreateForInvalidValueType(this, value, typeof(double));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
