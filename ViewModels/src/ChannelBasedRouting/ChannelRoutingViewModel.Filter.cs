using ViewModels.RawView.Canvases;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel
{
    /// <summary>
    /// An empty filter keeps every item; otherwise a cluster is kept when its name holds the
    /// filter text (case ignored). Items without a name of their own are kept.
    /// </summary>
    internal static bool FilterPredicate(IRoutingItem item, string? filter) =>
        string.IsNullOrWhiteSpace(filter)
        || item is not MultideviceCluster cluster
        || (cluster.Name?.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase) ?? false);
}
