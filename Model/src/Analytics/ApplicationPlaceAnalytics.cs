/*
 * Analytics identifiers for app screens, tabs, their listener and talker sub-panes, and dialogs
 * where an event happened.
 */
namespace Model.Analytics;

public enum ApplicationPlaceAnalytics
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
