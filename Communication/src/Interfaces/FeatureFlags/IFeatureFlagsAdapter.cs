using Communication.Dto.FeatureFlags;

namespace Communication.Interfaces.FeatureFlags;

/// <summary>
///     Adapter of the feature flags: their state as events, and changing them.
/// </summary>
public interface IFeatureFlagsAdapter : IBaseAdapter<FeatureFlagsChangedEventArgs>
{
    Task SetFeatureFlags(IDictionary<FeatureFlag, bool> flags);
}
