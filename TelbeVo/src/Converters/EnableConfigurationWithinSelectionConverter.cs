using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ViewModels.Devices;

namespace TelbeVo.Converters;

public class EnableConfigurationWithinSelectionConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // The first binding value is the selected devices and the second is the device the command
        // targets; a null or mistyped value disables configuration.
        ICollection<DevicesTabObservableDevice>? collection = values[0] as ICollection<DevicesTabObservableDevice>;
        List<DevicesTabObservableDevice>? selectedItems = collection?.ToList();

        DevicesTabObservableDevice? contextDevice = values[1] as DevicesTabObservableDevice;

        if (selectedItems == null) return false;

        if (contextDevice == null) return false;

        // Nothing selected - only the context device is configured
        if (selectedItems.Count == 0)
            return true;

        // Return true only when all selected devices share the configuration of the context device
        // and the context device is part of the selection.
        if (selectedItems.All(device => DevicesMainTabViewModel.HaveDevicesSameConfigurations(device, contextDevice))
            && selectedItems.Contains(contextDevice))
        {
            return true;
        }

        return false;
    }
}
