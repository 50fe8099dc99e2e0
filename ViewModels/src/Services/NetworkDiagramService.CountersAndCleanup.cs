/*
 * Reports each network's largest neighbor count to the analytics service, refreshes error counters
 * for both device sets, and cleans up the devices held in both dictionaries, treating the primary
 * and secondary sets alike in each step.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using System.Numerics;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;


public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    private void CollectNetworkConnectionsPerPort()
    {
        // LINQ Max throws on an empty sequence, so at least one primary device must exist before
        // this runs.
        int primaryMaxConnections = _primaryDiagramDevices.Values.Max(x => x.Neighbors.Count);
        int secondaryMaxConnections = 0;

        // With no secondary devices the guard leaves the reported value at 0 rather than throwing.
        if (_secondaryDiagramDevices.Count > 0)
        {
            // Each device counts its links, and the largest count is reported.
            // For example, devices with 3, 7 and 5 links report 7.
            secondaryMaxConnections = _secondaryDiagramDevices.Values.Max(x => x.Neighbors.Count);
        }

        _analyticsService.CollectPrimaryNetworkConnectionsPerPort(primaryMaxConnections);
        _analyticsService.CollectSecondaryNetworkConnectionsPerPort(secondaryMaxConnections);
    }


    private void UpdateErrorCounters()
    {
        SetErrorCounters(PrimaryDiagramDevices, ErrorContext.PrimaryInterface);
        SetErrorCounters(SecondaryDiagramDevices, ErrorContext.SecondaryInterface);
    }


    private void UnsubscribeDiagramDevices()
    {
        // Devices that are not DiagramEntity are skipped silently by the null-conditional call.
        foreach (DiagramDevice device in _primaryDiagramDevices.Values)
        {
            (device as DiagramEntity)?.Cleanup();
        }

        foreach (DiagramDevice device in _secondaryDiagramDevices.Values)
        {
            (device as DiagramEntity)?.Cleanup();
        }
    }
}
