/*
 * Analytics identifiers for channels-overview buttons that open or close views or disconnect
 * channels.
 */
namespace Model.Analytics;

public enum ChannelsOverviewButtonAnalytics
{
	RoutingViewOpen,
	RoutingViewClose,
	AdvancedViewOpen,
	AdvancedViewClose,
	DisconnectChannelsFromSelectedTalker,
	DisconnectChannelsFromConnectedTalkers
}
