using Communication.Dto.FeatureFlags;

namespace Communication.Interfaces.FeatureFlags;

/// <summary>
///     Event args for the feature flags changed event.
/// </summary>
public class FeatureFlagsChangedEventArgs(IReadOnlyDictionary<FeatureFlag, bool> featureFlags) : EventArgs
{
    /// <summary>
    /// The dictionary reference is kept as passed, so changes to the source are visible.
    /// </summary>
    public IReadOnlyDictionary<FeatureFlag, bool> FeatureFlags { get; } = featureFlags;
}
