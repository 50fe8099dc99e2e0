using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Immutable;
using ViewModels.Services.Interfaces;
using Model.Controller;
using Model.Utils;

namespace ViewModels.Services;

public sealed partial class DeviceSelectionGroup : ObservableObject, IDeviceSelectionGroup
{
    private readonly string name;
    private readonly IImmutableSet<DeviceUniqueKey> _selectedDevices;

    /// <summary>
    /// The toolkit generates a MissingDevicesCount property from this field that raises
    /// PropertyChanged on change; this class itself never assigns it.
    /// </summary>
    [ObservableProperty]
    private int _missingDevicesCount;

    public string Name => name;

    public IImmutableSet<DeviceUniqueKey> SelectedDevices => _selectedDevices;

    public DeviceSelectionGroup(string name, IImmutableSet<DeviceUniqueKey> selectedDevices)
    {
        this.name = name;
        _selectedDevices = selectedDevices;
    }

    public int Size => SelectedDevices.Count;

    /// <summary>
    /// Order is ignored, so a group holding {A, B} matches {B, A}. A null set never matches, even
    /// when this group is empty.
    /// </summary>
    public bool Matches(IImmutableSet<DeviceUniqueKey>? devices)
    {
        if (devices == null)
        {
            return false;
        }

        return devices.SetEquals(SelectedDevices);
    }

    /// <summary>
    /// Both the name and the device set must agree, and any IDeviceSelectionGroup can compare
    /// equal, not just this class.
    /// </summary>
    public override bool Equals(object? obj) => obj is IDeviceSelectionGroup other && Name.Equals(other.Name) && _selectedDevices.SetEquals(other.SelectedDevices);

    public override int GetHashCode()
    {
        var hash = new System.HashCode();
        hash.Add(Name);
        foreach (var device in SelectedDevices) hash.Add(device);
        return hash.ToHashCode();
    }
}
