/*
 * Exposes the diagram devices of the primary and secondary networks keyed by clock id, a settable
 * selected error type, and whether an interconnected network error exists, with property change
 * notifications.
 */
using Model.Controller;
using Model.Counters;
using System.Collections.Generic;
using System.ComponentModel;
using ViewModels.Network.Diagram;

namespace ViewModels.Services.Interfaces;

public interface INetworkDiagramService : INotifyPropertyChanged
{
    Dictionary<ClockId, DiagramDevice> PrimaryDiagramDevices { get; }

    Dictionary<ClockId, DiagramDevice> SecondaryDiagramDevices { get; }

    ErrorType? SelectedErrorType { get; set; }

    bool HasInterconnectedNetworkError { get; }
}
