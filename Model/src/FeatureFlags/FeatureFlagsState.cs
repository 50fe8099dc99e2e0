using System.Collections.Generic;
using Communication.Dto.FeatureFlags;

namespace Model.FeatureFlags
{
    /// <summary>
    /// Holds one nullable value per known feature flag, where null means the device has not
    /// reported that flag.
    /// </summary>
    public class FeatureFlagsState
    {
        /// <summary>
        /// Flags missing from the table become null, and keys not listed here are ignored. An empty
        /// table gives a state with every flag unknown.
        /// </summary>
        public static FeatureFlagsState FromFeatureFlagsValues(IReadOnlyDictionary<FeatureFlag, bool> featureFlagsValues)
        {
            return new FeatureFlagsState
            {
                IsSystemIdeFeatureEnabled = GetValueOrNull(featureFlagsValues, FeatureFlag.SystemIdFeature),
                IsSignalingFeatureEnabled = GetValueOrNull(featureFlagsValues, FeatureFlag.SignalingFeature),
                IsFastEnumerationFeatureEnabled = GetValueOrNull(featureFlagsValues, FeatureFlag.FastEnumerationFeature),
                IsAemCacheFeatureEnabled = GetValueOrNull(featureFlagsValues, FeatureFlag.AemCacheFeature),
                IsRedundantControllerEnabled = GetValueOrNull(featureFlagsValues, FeatureFlag.RedundantController)
            };
        }

        /// <summary>
        /// Returns a value indication whether the System IDE feature is enabled; <c>null</c> in case this value is unknown.
        /// </summary>
        public bool? IsSystemIdeFeatureEnabled { get; init; }

        /// <summary>
        /// Returns a value indication whether the signaling feature is enabled; <c>null</c> in case this value is unknown
        /// </summary>
        public bool? IsSignalingFeatureEnabled { get; init; }

        /// <summary>
        /// Returns a value indication whether the fast enumeration feature is enabled; <c>null</c> in case this value is unknown
        /// </summary>
        public bool? IsFastEnumerationFeatureEnabled { get; init; }

        /// <summary>
        /// Returns a value indication whether the AEM cache feature is enabled; <c>null</c> in case this value is unknown
        /// </summary>
        public bool? IsAemCacheFeatureEnabled { get; init; }

        /// <summary>
        /// Returns a value indicating whether the redundant controller is enabled; null in case
        /// this value is unknown.
        /// </summary>
        public bool? IsRedundantControllerEnabled { get; init; }

        /// <summary>
        /// Unknown flags are left out rather than written as false, so a round trip through
        /// FromFeatureFlagsValues keeps null as null. For example, a state with only the signaling
        /// flag set to true gives a one-entry table.
        /// </summary>
        public IReadOnlyDictionary<FeatureFlag, bool> ToFeatureFlagsValues()
        {
            var values = new Dictionary<FeatureFlag, bool>();

            if (IsSystemIdeFeatureEnabled.HasValue)
            {
                values[FeatureFlag.SystemIdFeature] = IsSystemIdeFeatureEnabled.Value;
            }

            if (IsSignalingFeatureEnabled.HasValue)
            {
                values[FeatureFlag.SignalingFeature] = IsSignalingFeatureEnabled.Value;
            }

            if (IsFastEnumerationFeatureEnabled.HasValue)
            {
                values[FeatureFlag.FastEnumerationFeature] = IsFastEnumerationFeatureEnabled.Value;
            }

            if (IsAemCacheFeatureEnabled.HasValue)
            {
                values[FeatureFlag.AemCacheFeature] = IsAemCacheFeatureEnabled.Value;
            }

            if (IsRedundantControllerEnabled.HasValue)
            {
                values[FeatureFlag.RedundantController] = IsRedundantControllerEnabled.Value;
            }

            // The returned view wraps the new dictionary, so callers cannot add or change flags
            // through it.
            return values.AsReadOnly();
        }

        /// <summary>
        /// Turns a missing key into null so that "not reported" stays distinct from "reported off".
        /// </summary>
        private static bool? GetValueOrNull(IReadOnlyDictionary<FeatureFlag, bool> featureFlagsValues, FeatureFlag featureFlag)
        {
            if (featureFlagsValues.TryGetValue(featureFlag, out var value))
            {
                return value;
            }

            return null;
        }
    }
}
