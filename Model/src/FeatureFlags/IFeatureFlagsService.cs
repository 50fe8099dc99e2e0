/*
 * Startable service holding the current feature flags state, updating it asynchronously and
 * exposing an event for state changes.
 */
using System;
using System.Threading.Tasks;

namespace Model.FeatureFlags
{
    public interface IFeatureFlagsService : IStartableService
    {
        FeatureFlagsState FlagsState { get; }
        event EventHandler<FeatureFlagsStateChangedEventArgs> FeatureFlagsStateChanged;
        Task UpdateFeatureFlags(FeatureFlagsState newState);
    }
}
