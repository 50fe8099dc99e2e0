/*
 * Lists the kinds of channel-based routing connection, plus None for no kind.
 */
namespace ViewModels.ChannelBasedRouting;

public enum ChannelBasedRoutingConnectionType
{
   None,
   ChannelToChannel,
   StreamToStream,
   TalkerMapping,
   ListenerMapping
}
