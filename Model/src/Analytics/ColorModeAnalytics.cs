/*
 * Analytics values for the selected color mode: automatic, light or dark.
 */
namespace Model.Analytics;

public enum ColorModeAnalytics
{
	Auto,
	Light,
	Dark
}
