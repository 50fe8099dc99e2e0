namespace Communication.Dto.FeatureFlags;

/// <summary>FeatureFlag.</summary>
public enum FeatureFlag
{
	/// <summary>SystemIdFeature.</summary>
	SystemIdFeature,
	
	/// <summary>SignalingFeature.</summary>
	SignalingFeature,
	
	/// <summary>FastEnumerationFeature.</summary>
	FastEnumerationFeature,

	/// <summary>AemCacheFeature.</summary>
	AemCacheFeature,
	
	/// <summary>RedundantController.</summary>
	RedundantController,
}
