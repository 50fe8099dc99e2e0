/*
 * Keeps the primary and secondary network diagram dictionaries, keyed by ClockId, in step with the
 * online device service. Collection-change events add or remove devices one item at a time and
 * report each discovery or loss to analytics, then record the size of both diagrams. Device-update
 * events rebuild a side only when that side's interface flag is set. Error-change events zero
 * every diagram device's error counters on the UI thread.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.Counters;
using Model.StreamConnections;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

#nullable enable
namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    /// <summary>
    /// Each read builds a new dictionary, so callers can change the mapping without touching the
    /// service's own; the DiagramDevice objects inside are still shared.
    /// </summary>
    public Dictionary<ClockId, DiagramDevice> PrimaryDiagramDevices => new(_primaryDiagramDevices);

    public Dictionary<ClockId, DiagramDevice> SecondaryDiagramDevices => new(_secondaryDiagramDevices);

    private void OnlineMilanDevicesUpdated(object? sender, DevicesUpdatedEventArgs e)
    {
        // Flag 0 drives the primary diagram and flag 1 the secondary, so an update touching only
        // one interface rebuilds only that side.
        var priChanged = IsPropertyOfAvbInterfaceChanged(e, 0);
        var secChanged = IsPropertyOfAvbInterfaceChanged(e, 1);

        if (priChanged)
        {
            UpdateDiagram(_primaryDiagramDevices, 0);
        }

        if (secChanged)
        {
            UpdateDiagram(_secondaryDiagramDevices, 1);
        }
    }

    private void OnlineMilanDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
    {
        if (e.NotifyCollectionChangedEventArgs.OldItems is not null)
        {
            foreach (var item in e.NotifyCollectionChangedEventArgs.OldItems)
            {
                // Entries that are not IDevice are skipped and are neither added, removed nor
                // reported.
                if (item is not IDevice device)
                {
                    continue;
                }

                RemoveDevice(device.ClockId);
                _analyticsService.ReportNetworkDiscoveryDeviceLost();
            }
        }

        if (e.NotifyCollectionChangedEventArgs.NewItems is not null)
        {
            foreach (var item in e.NotifyCollectionChangedEventArgs.NewItems)
            {
                if (item is not IDevice device)
                {
                    continue;
                }

                AddDevice(device);
                _analyticsService.ReportNetworkDiscoveryDeviceDiscovered();
            }
        }

        // Both sizes are recorded after every collection change, even one that carried no IDevice
        // items.
        _analyticsService.CollectPrimaryNetworkConnectionsPerPort(_primaryDiagramDevices.Count);
        _analyticsService.CollectSecondaryNetworkConnectionsPerPort(_secondaryDiagramDevices.Count);
    }

    private static bool IsPropertyOfAvbInterfaceChanged(DevicesUpdatedEventArgs sender, int index)
    {
        return sender.PropertyChangedMap[index];
    }

    private void ErrorForEntityChanged(object? sender, ErrorForEntityChangedEventArgs e)
    {
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            // Loops over snapshot copies, so the dictionaries can change while the reset runs.
            foreach (var device in PrimaryDiagramDevices)
            {
                device.Value.InterfaceErrorCounter = 0;
                device.Value.GlobalErrorCounter = 0;
            }

            foreach (var device in SecondaryDiagramDevices)
            {
                device.Value.InterfaceErrorCounter = 0;
                device.Value.GlobalErrorCounter = 0;
            }
        });
    }

    private void UpdateDiagram(Dictionary<ClockId, DiagramDevice> deviceCollection, int index)
    {
        // Add missing devices
        foreach (var onlineDevice in _onlineMilanDevicesService.FilteredDevices)
        {
            // AddDevice runs once per interface, e.g. twice for a device with two interfaces.
            foreach (var _ in onlineDevice.Interfaces)
            {
                AddDevice(onlineDevice);
            }
        }

        // ToList fixes the stale keys before any removal starts.
        var devicesToRemove = deviceCollection.Keys.Except(_onlineMilanDevicesService.FilteredDevices.Select(d => d.ClockId)).ToList();

        foreach (var clockId in devicesToRemove)
        {
            RemoveDevice(clockId);
        }

        // Runs after a rebuild of either side, passing snapshots of both.
        CopyDiagramErrors(SecondaryDiagramDevices, PrimaryDiagramDevices);
    }
}
