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
