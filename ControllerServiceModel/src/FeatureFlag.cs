/*
 * Names the controller features that IFeatureFlagsService can switch on or off.
 */
namespace ControllerServiceModel
{
	public enum FeatureFlag
	{
		SystemIdFeature = 0,
		SignalingFeature = 1,
		FastEnumerationFeature = 2,
		AemCacheFeature = 3,
		RedundantController = 4,
	}
}
