/*
 * Arranges a list of diagram devices and returns the resulting layout information.
 */
using System.Collections.Generic;
using ViewModels.Network.Diagram;

namespace ViewModels.Services.Interfaces
{
    public interface INetworkDiagramLayoutService
    {
        DiagramLayoutInfo Arrange(List<DiagramDevice> devices);
    }
}
