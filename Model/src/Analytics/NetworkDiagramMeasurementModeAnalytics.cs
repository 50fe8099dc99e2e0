/*
 * Analytics values for the network diagram measurement mode: off, meters or feet.
 */
namespace Model.Analytics;

public enum NetworkDiagramMeasurementModeAnalytics
{
	Off,
	Meters,
	Feet
}
