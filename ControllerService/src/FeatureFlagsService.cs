using ControllerServiceModel;

namespace ControllerService;

public class FeatureFlagsService : IFeatureFlagsService
{
    /// <summary>
    /// Flags to be enabled by default when debugging the Controller Service
    /// </summary>
    private static readonly FeatureFlag[] _debugFlags = Enum.GetValues<FeatureFlag>();

    /// <summary>
    /// Flags to be enabled by default when NOT debugging the Controller Service
    /// </summary>
    private static readonly FeatureFlag[] _notDebugFlags = [];
    
    private readonly object _syncLock = new();
    private readonly HashSet<FeatureFlag> _supportedFlags;
    private readonly bool _debug;

    public event EventHandler<FeatureFlagChangedEventArgs>? FeatureFlagChanged;

    /// <summary>
    /// Starts with the default flags of a debug or a normal run.
    /// </summary>
    public FeatureFlagsService(bool debug) : this(debug, debug ? _debugFlags : _notDebugFlags)
    {
    }

    public FeatureFlagsService(bool debug, FeatureFlag[] flags)
    {
        _debug = debug;
        // The set is copied from the array, so later edits to the caller's array do not touch the
        // service, and duplicate entries collapse into one.
        _supportedFlags = [.. flags];
    }

    public bool IsDebug => _debug;

    /// <summary>
    /// Returns whether a feature flag is currently enabled.
    /// </summary>
    /// <param name="flag">Which flag to check</param>
    public bool CheckIsFeatureSupported(FeatureFlag flag)
    {
        lock (_syncLock)
        {
            return _supportedFlags.Contains(flag);
        }
    }

    /// <summary>
    /// Returns all currently enabled feature flags.
    /// </summary>
    public FeatureFlag[] GetSupportedFeatures()
    {
        lock (_syncLock)
        {
            return _supportedFlags.ToArray();
        }
    }

    /// <summary>
    /// Sets new values for feature flags.
    /// If any value was changed and there is at least one event subscriber, an event will be invoked.
    /// </summary>
    /// <param name="flags">Which flags to change, with their new values</param>
    public void UpdateFlags(IDictionary<FeatureFlag, bool> flags)
    {
        Dictionary<FeatureFlag, bool> changes = new();
        lock (_syncLock)
        {
            foreach ((FeatureFlag flag, bool state) in flags)
            {
                // Add returns true only if the flag was absent and Remove only if it was present,
                // so a change is recorded only when the state really flips; repeating a value that
                // already holds records nothing.
                if (state ? _supportedFlags.Add(flag) : _supportedFlags.Remove(flag))
                {
                    changes.Add(flag, state);
                }
            }
        }
        if (changes.Count > 0)
        {
            // The event is raised outside the lock so a handler that calls back into this service
            // cannot deadlock; handlers may therefore see a later state than the one in the event.
            FeatureFlagChanged?.Invoke(this, new FeatureFlagChangedEventArgs(changes));
        }
    }

    /// <summary>
    /// Enables all feature flags.
    /// Invokes events if any value was changed.
    /// </summary>
    public void SetAllFlags()
    {
        Dictionary<FeatureFlag, bool> changes = new();
        lock (_syncLock)
        {
            // Covers every defined enum value, including ones not passed to the constructor.
            foreach (FeatureFlag flag in Enum.GetValues<FeatureFlag>())
            {
                if (_supportedFlags.Add(flag))
                {
                    changes.Add(flag, true);
                }
            }
        }
        if (changes.Count > 0)
        {
            FeatureFlagChanged?.Invoke(this, new FeatureFlagChangedEventArgs(changes));
        }
    }

    /// <summary>
    /// Disables all feature flags.
    /// Invokes events if any value was changed.
    /// </summary>
    public void ResetAllFlags()
    {
        Dictionary<FeatureFlag, bool> changes;
        lock (_syncLock)
        {
            // The change set is captured before Clear inside the same lock, so every flag that was
            // on is reported as turned off. With nothing enabled, no event is raised.
            changes = _supportedFlags.ToDictionary(f => f, _ => false);
            _supportedFlags.Clear();
        }
        if (changes.Count > 0)
        {
            FeatureFlagChanged?.Invoke(this, new FeatureFlagChangedEventArgs(changes));
        }
    }

    public Dictionary<FeatureFlag, bool> GetFlags()
    {
        lock (_syncLock)
        {
            // Maps every defined flag to whether it is currently enabled.
            return Enum.GetValues<FeatureFlag>().ToDictionary(
                f => f,
                _supportedFlags.Contains);
        }
    }
}
