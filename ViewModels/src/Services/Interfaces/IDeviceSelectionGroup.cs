/*
 * A named, saved set of device keys with its size, a missing device count, and a match check
 * against a selection.
 */
using Model.Controller;
using System.Collections.Immutable;

namespace ViewModels.Services.Interfaces;

public interface IDeviceSelectionGroup
{
    string Name { get; }
    IImmutableSet<DeviceUniqueKey> SelectedDevices { get; }
    int Size { get; }
    bool Matches(IImmutableSet<DeviceUniqueKey> selected);
    int MissingDevicesCount { get; }
}
