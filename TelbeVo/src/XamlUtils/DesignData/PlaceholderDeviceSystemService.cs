using Model;
using Model.SystemId;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelbeVo.XamlUtils.DesignData;

internal class PlaceholderDeviceSystemService : IDeviceSystemService, IStartableService
{
    private bool _isFromDifferentSystem;

    public event EventHandler<SelectedDeviceSystemChangedEventArgs>? SelectedDeviceSystemChanged;
    public event EventHandler<DeviceSystemsCollectionChanged>? DeviceSystemsCollectionChanged;

    public DeviceSystem SelectedDeviceSystem => DeviceSystem.DefaultSystem;

    public IReadOnlyList<DeviceSystem> DeviceSystems => [DeviceSystem.DefaultSystem];

    public Task TriggerStartupAsync() => Task.CompletedTask;

    public bool HasQueuedSelectedDeviceSystemChanged()
    {
        // _isFromDifferentSystem is never assigned in this class and keeps its default false, so
        // this returns true.
        return !_isFromDifferentSystem;
    }
}
