/*
 * A talker-side cluster that reads each device's OutputClusters, either as a whole dictionary or
 * one entry by index.
 */
using ViewModels.RawView.Canvases;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting
{
    public class MultitalkerCluster(List<ObservableDevice> devices, List<ObservableCluster> clusters, int index) : MultideviceCluster(devices, clusters, index)
    {
        /// <summary>
        /// Builds a new read-only dictionary from OutputClusters and casts each value to
        /// ObservableCluster.
        /// </summary>
        protected override IReadOnlyDictionary<uint, ObservableCluster> GetClusters(ObservableDevice device) => device.OutputClusters.ToDictionary(x => x.Key, x => (ObservableCluster)x.Value).AsReadOnly();

        /// <summary>
        /// The index is cast to uint to use as the key, so a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        protected override ObservableCluster GetCluster(ObservableDevice device, int index) => device.OutputClusters[(uint)index];
    }
}
