/*
 * Contract for making, removing and previewing channel connections between routing items; the
 * preview returns at once, while create and remove return tasks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ViewModels.ChannelBasedRouting;

public interface IChannelConnectionsManager
{
   Task<ChannelOperationResult> CreateConnections(IEnumerable<IRoutingItem> sourceItems, IRoutingItem targetItem);
   Task<ChannelOperationResult> RemoveConnection(IRoutingItem routingItem, bool channelToChannel);
   ChannelOperationResult GetConnectionsPreview(IEnumerable<IRoutingItem> sourceItems, IRoutingItem targetItem);
}
