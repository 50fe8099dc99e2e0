/*
 * Builds connection status view models from input clusters, from listener input streams or from a
 * whole device, with a separate result type for each.
 */
using System.Collections.Generic;
using ViewModels.CommonObservables;

namespace ViewModels.Controls.Factories;

public interface IConnectionsStatusViewModelFactory
{
   ChannelsConnectionStatusViewModel CreateForClusters(IEnumerable<ObservableInputCluster> clusters);
   StreamsConnectionStatusViewModel CreateForStreams(IEnumerable<ObservableInputStream> listenerStreams);
   DeviceConnectionStatusViewModel CreateForDevice(ObservableDevice device);
}
