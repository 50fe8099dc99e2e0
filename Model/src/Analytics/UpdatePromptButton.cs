/*
 * Analytics identifiers for the buttons of the update prompt.
 */
namespace Model.Analytics;

public enum UpdatePromptButton
{
	Close,
	Skip,
	RemindMeLater,
	Download
}
