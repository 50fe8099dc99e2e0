/*
 * Analytics values for what the user did with a teaching tip.
 */
namespace Model.Analytics;

public enum TeachingTipActionAnalytics
{
	Dismiss,
	Remind_Later,
	Accept,
	Followed
}
