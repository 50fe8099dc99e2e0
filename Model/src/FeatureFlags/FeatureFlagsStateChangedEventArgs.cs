/*
 * Wraps a FeatureFlagsState so it can be passed to event handlers as EventArgs.
 */
using System;

namespace Model.FeatureFlags
{
    public class FeatureFlagsStateChangedEventArgs : EventArgs
    {
        public FeatureFlagsStateChangedEventArgs(FeatureFlagsState state)
        {
            State = state;
        }

        public FeatureFlagsState State { get; }
    }
}
