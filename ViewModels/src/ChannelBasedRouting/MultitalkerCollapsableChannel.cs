/*
 * A talker-side collapsible channel row that adds nothing beyond fixing its parent type.
 */
namespace ViewModels.ChannelBasedRouting
{
    public class MultitalkerCollapsableChannel(int index, MultitalkerCollapsableStream parent) : CollapsableChannel(index, parent) { }
}
