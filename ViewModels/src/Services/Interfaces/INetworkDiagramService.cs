/*
 * Declares an observable service holding devices keyed by clock identity, filled asynchronously
 * from a root switch.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Model;
using Model.Controller;
using ViewModels.Network.Diagram;

namespace ViewModels.Services.Interfaces;

public interface INetworkDiagramService : INotifyPropertyChanged
{
    Dictionary<ClockId, DiagramDevice> NetworkDiagram { get; }

    Task<Dictionary<ClockId, DiagramDevice>> PopulateNetworkDiagramAsync(Switch root);
}
