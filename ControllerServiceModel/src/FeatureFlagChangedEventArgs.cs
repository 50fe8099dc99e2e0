/*
 * Event arguments that carry a read-only map from each feature flag to a boolean value.
 */
using System;
using System.Collections.Generic;

namespace ControllerServiceModel
{
    public class FeatureFlagChangedEventArgs : EventArgs
    {
        public FeatureFlagChangedEventArgs(IReadOnlyDictionary<FeatureFlag, bool> featureFlags)
        {
            // Keeps the given dictionary reference itself without copying, so later changes made
            // through the original dictionary show through.
            FeatureFlags = featureFlags;
        }

        public IReadOnlyDictionary<FeatureFlag, bool> FeatureFlags { get; }
    }
}
