/*
 * Analytics values for which channel-based routing state is active: plain routing or advanced
 * routing.
 */
namespace Model.Analytics;

public enum CbrStateAnalyticts
{
	Routing,
	AdvancedRouting
}
