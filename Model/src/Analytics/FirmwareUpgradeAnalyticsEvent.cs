/*
 * Analytics stages of a device firmware upgrade, from choosing a file to its outcome.
 */
namespace Model.Analytics;

public enum FirmwareUpgradeAnalyticsEvent
{
	SelectFile,
	Start,
	Abort,
	Success,
	Failure
}
