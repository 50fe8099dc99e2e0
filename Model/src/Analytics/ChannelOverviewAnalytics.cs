/*
 * Analytics record for one channel-overview input action, with listener and item counts and group
 * flags; as a record it compares by value.
 */
namespace Model.Analytics;

public record ChannelOverviewInputEventAnalyticsData(
	ChannelOverviewInputActionType ActionType,
	int SelectedListeners,
	bool SourceIsGroup,
	bool TargetIsGroup,
	int SelectedItems);

public enum ChannelOverviewInputActionType
{
	Connect,
	DragDrop
}
