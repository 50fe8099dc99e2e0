using System;
using System.Collections.Generic;

namespace Model.SystemId;

/// <summary>
/// Both snapshots are passed so handlers can compare them to find the systems that were added or
/// removed.
/// </summary>
public class DeviceSystemsCollectionChanged : EventArgs
{
    public DeviceSystemsCollectionChanged(IReadOnlyCollection<DeviceSystem> newDeviceSystems,
        IReadOnlyCollection<DeviceSystem> oldDeviceSystems)
    {
        // The collections are stored as given, not copied, so later changes to them show through
        // here.
        NewDeviceSystems = newDeviceSystems;
        OldDeviceSystems = oldDeviceSystems;
    }

    /// <summary>
    /// The new device systems after the collection has been modified.
    /// </summary>
    public IReadOnlyCollection<DeviceSystem> NewDeviceSystems { get; }

    /// <summary>
    /// The old device systems before the collection has been modified.
    /// This is the collection that was altered to produce the <see cref="NewDeviceSystems" />.
    /// </summary>
    public IReadOnlyCollection<DeviceSystem> OldDeviceSystems { get; }
}
