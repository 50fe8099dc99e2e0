/*
 * Builds a new ObservableDevice over the same core device as a given one, and pairs it with a
 * connection-status view model made for the given device.
 */
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;

namespace ViewModels.ChannelBasedRouting;

public class ObservableCBRListener(ObservableDevice device, IConnectionsStatusViewModelFactory connectionsStatusVMFactory) : 
    ObservableDevice(device.CoreDevice), IDisposable
{
    public ObservableDevice Device { get; } = device;

    public DeviceConnectionStatusViewModel ConnectionStatusVM { get; } = connectionsStatusVMFactory.CreateForDevice(device);

    public void Dispose()
    {
        // Only the status view model is disposed here; the wrapped Device is left untouched.
        ConnectionStatusVM.Dispose();
    }
}
