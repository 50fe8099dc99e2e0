/*
 * Converts a ListSortDirection binding value into one of two arrow image path strings taken from
 * the generated Resources class. The paths are read once into static fields. Any value that is not
 * a ListSortDirection throws a ConverterException.
 */
using Avalonia.Data.Converters;
using TelbeVo.Converters.Exceptions;
using TelbeVo.Properties;

namespace TelbeVo.Converters;

public class SortingDirectionToArrowPathConverter : IValueConverter
{
    /// <summary>
    /// These static readonly fields are read once, when the type is first used. Later changes to
    /// the resource culture therefore do not change the returned paths.
    /// </summary>
    private static readonly string _ascendingArrowImagePath = Resources.Image_AscedingArrow_Path;
    private static readonly string _descendingArrowImagePath = Resources.Image_DescedingArrow_Path;

    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (value is not System.ComponentModel.ListSortDirection direction)
        {
            throw ConverterException.CreateForInvalidValueType(this, value, typeof(System.ComponentModel.ListSortDirection));
        }

        // Ascending and Descending are the only mapped members. Any other integer cast to the enum
        // throws NotImplementedException.
        return direction switch
        {
            System.ComponentModel.ListSortDirection.Ascending => _ascendingArrowImagePath,
            System.ComponentModel.ListSortDirection.Descending => _descendingArrowImagePath,
            _ => throw new NotImplementedException()
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
