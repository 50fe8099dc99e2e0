/*
 * Analytics values for which of two app view modes the user selected, Matrix or Channels.
 */
namespace Model.Analytics;

public enum AppViewModeAnalytics
{
	Matrix,
	Channels
}
