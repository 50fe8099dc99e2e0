/*
 * Shows a cluster as its device's name, then " - ", then the cluster's own name. Any value that is
 * not an ObservableCluster, null included, gives null, and converting back is not supported.
 */
using System;
using System.Globalization;
using ViewModels.CommonObservables;

namespace TelbeVo.Converters;

public class ObservableClusterToEntityNameAndNameConverter : Avalonia.Data.Converters.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ObservableCluster cluster)
            return null;

        return cluster.Device.Name + " - " + cluster.Name;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
