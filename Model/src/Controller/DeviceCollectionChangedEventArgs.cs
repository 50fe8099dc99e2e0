using System;
using System.Collections.Generic;

namespace Model.Controller;

/// <summary>
/// Wrapper class for a device collection event.
/// </summary>
public class DeviceCollectionChangedEventArgs : EventArgs
{
    /// <summary>
    /// Exposed as Source, which tells listeners which provider the device lists came from.
    /// </summary>
    private readonly DevicesFilter filter;
    /// <summary>
    /// The three lists are held separately. Nothing here requires Visible or Available to be a
    /// subset of All, so listeners should not assume it.
    /// </summary>
    private readonly IReadOnlyList<IDevice> visible;   
    private readonly IReadOnlyList<IDevice> available; 
    private readonly IReadOnlyList<IDevice> all;       

    public DeviceCollectionChangedEventArgs(DevicesFilter? filter, IReadOnlyList<IDevice> all,
        IReadOnlyList<IDevice> addedDevices, IReadOnlyList<IDevice> removedDevices)
    {
        this.filter = filter!;
        this.all = all;
        visible = all;
        available = all;
        AddedDevices = addedDevices;
        RemovedDevices = removedDevices;
    }

    /// <summary>
    /// The devices that joined the collection with this change.
    /// </summary>
    public IReadOnlyList<IDevice> AddedDevices { get; }

    /// <summary>
    /// The devices that left the collection with this change.
    /// </summary>
    public IReadOnlyList<IDevice> RemovedDevices { get; }

    /// <summary>
    /// Which devices are visible to the user.
    /// </summary>
    public IReadOnlyList<IDevice> Visible    => visible;

    /// <summary>
    /// Which devices are "available" to the user.
    /// </summary>
    public IReadOnlyList<IDevice> Available  => available;

    /// <summary>
    /// All of the detected devices.
    /// </summary>
    public IReadOnlyList<IDevice> All        => all;

    /// <summary>
    /// This specifies which provider is the source of devices.
    /// </summary>
    public DevicesFilter Source   => filter;
}
