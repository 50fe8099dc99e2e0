/*
 * Immutable snapshot pairing the set of expanded item indexes with a scroll offset.
 */
using System.Collections.Generic;

namespace ViewModels.ChannelBasedRouting {
    public partial class ChannelRoutingViewModel {
        private record ItemsCacheInfo(IReadOnlySet<int> ExpandedIndexes, double ScrollOffset);
    }
}
