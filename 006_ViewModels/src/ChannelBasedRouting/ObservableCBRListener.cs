using ViewModels.CommonObservables;
using ViewModels.Controls;

namespace ViewModels.ChannelBasedRouting;

public class ObservableCBRListener(DeviceConnectionStatusViewModel vm) : 
    ObservableDevice, IDisposable
{
    public DeviceConnectionStatusViewModel ConnectionStatusVM { get; } = vm;

    /// <summary>
    /// Disposing the listener also disposes its connection status view model, so that view model
    /// must not be shared elsewhere.
    /// </summary>
    public void Dispose()
    {
        ConnectionStatusVM.Dispose();
    }
}
