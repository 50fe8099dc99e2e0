/*
 * Names the places in the application, down to the talker and listener sides of the routing tabs.
 */
namespace ViewModels.Navigation;

public enum ApplicationPlace
{
   OverviewTab,
   RoutingTab,
   RoutingTabListeners,
   RoutingTabTalkers,
   DevicesTab,
   NetworkTab,
   ImportDialog,
   MessageCenter,
   ChannelBasedRoutingTab,
   ChannelBasedRoutingTabListeners,
   ChannelBasedRoutingTabTalkers
}
