/*
 * Reports which FeatureFlag values are on, changes them one group at a time or all together, and
 * exposes a FeatureFlagChanged event.
 */
using System;
using System.Collections.Generic;

namespace ControllerServiceModel
{
	/// <summary>
	/// Interface of service which controls controller's supported features.
	/// </summary>
	public interface IFeatureFlagsService
	{
		event EventHandler<FeatureFlagChangedEventArgs> FeatureFlagChanged;
		
		bool IsDebug
		{
			get;
		}
		
		bool CheckIsFeatureSupported(FeatureFlag featureFlag);
		
		FeatureFlag[] GetSupportedFeatures();
		
		Dictionary<FeatureFlag, bool> GetFlags();
		
		/// <summary>
		/// Takes an IDictionary of flag to on or off, the same pairing that GetFlags returns.
		/// </summary>
		void UpdateFlags(IDictionary<FeatureFlag, bool> updatedFlags);
		
		void SetAllFlags();
		
		void ResetAllFlags();
	}
}
