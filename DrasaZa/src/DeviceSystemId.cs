/*
 * Stores a device's system ID and Ethernet address, reachable only through the explicitly
 * implemented IDeviceSystemId interface; both start null until set.
 */
using System;
using la.avdecc;
using ControllerServiceModel.Datastore.Model;

namespace DrasaZa
{
  public class DeviceSystemId : IDeviceSystemId
  {
    /// <summary>
    /// Read-only, so the support flag cannot change after construction.
    /// </summary>
    readonly Boolean isSupported_;
    UInt64? systemID_;
    String? ethernetAddress_;

    #region IDeviceSystemId properties
    Boolean IDeviceSystemId.IsSupported { get => isSupported_; }

    UInt64? IDeviceSystemId.SystemId { get => systemID_; set => systemID_ = value; }

    string? IDeviceSystemId.EthernetAddress { get => ethernetAddress_; set => ethernetAddress_ = value; }
    #endregion
  }
}
