/*
 * Exposes redundant connection data with the talker and listener devices involved, and raises
 * separate events when the device lists or the connections change. It also builds a stream
 * connections snapshot for one device.
 */
using Model.Controller;
using System;
using System.Collections.Generic;
using ViewModels.CommonObservables;

namespace ViewModels.Services.Interfaces;

public interface IRedundantConnectionsService
{
    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DevicesCollectionChanged;
    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsChanged;
    IReadOnlyCollection<ConnectionData> Connections { get; }
    IReadOnlyCollection<ObservableDevice> Listeners { get; }
    IReadOnlyCollection<ObservableDevice> Talkers { get; }

    DeviceStreamConnectionsSnapshot GetConnectionsDefinition(ObservableDevice device);
}
