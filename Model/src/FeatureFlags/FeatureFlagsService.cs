/*
 * Keeps the current feature flag state behind a lock and republishes adapter change events as
 * full-state change events. Start subscribes to the adapter before starting it, and Stop
 * unsubscribes before it stops listening. Update requests go straight to the adapter, and the
 * local state changes only when the adapter reports a change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Communication.Interfaces.FeatureFlags;

namespace Model.FeatureFlags;

/// <summary>
/// Manages feature flag state, provides thread-safe access, and proxies flag change requests to the backend adapter.
/// </summary>
public class FeatureFlagsService : IFeatureFlagsService, IStartableService
{
    private readonly object _syncLock;

    private readonly IFeatureFlagsAdapter _adapter;
    
    private FeatureFlagsState _state;

    public FeatureFlagsService(IFeatureFlagsAdapter adapter)
    {
        _syncLock = new object();
        _adapter = adapter;
        _state = new FeatureFlagsState();
    }

    public event EventHandler<FeatureFlagsStateChangedEventArgs>? FeatureFlagsStateChanged;

    public FeatureFlagsState FlagsState
    {
        get
        {
            lock (_syncLock)
            {
                return _state;
            }
        }
    }

    public Task UpdateFeatureFlags(FeatureFlagsState state)
    {
        // The local state is not touched here; it changes only when the adapter raises
        // EventReceived.
        return _adapter.SetFeatureFlags(state.ToFeatureFlagsValues().ToDictionary());
    }

    public void Start()
    {
        // Subscribing first means no event raised once listening begins goes unhandled.
        _adapter.EventReceived += FeatureFlagsEventReceived;
        Utils.SafeAdapterStarter.StartListeningAndReportException(_adapter);
    }

    public void Stop()
    {
        _adapter.EventReceived -= FeatureFlagsEventReceived;
        _adapter.StopListening();
    }

    private void FeatureFlagsEventReceived(object? sender, FeatureFlagsChangedEventArgs e)
    {
        FeatureFlagsState state;
        lock (_syncLock)
        {
            // An event names only the flags that changed; the others keep their known values.
            var values = _state.ToFeatureFlagsValues().ToDictionary();
            // For example, a state of {A: on, B: off} and an event of {B: on} give {A: on, B: on}.
            foreach (var (flag, value) in e.FeatureFlags)
                values[flag] = value;
            state = FeatureFlagsState.FromFeatureFlagsValues(values);
            _state = state;
        }

        // Raised outside the lock so that handlers do not run while other threads wait on it.
        FeatureFlagsStateChanged?.Invoke(this, new FeatureFlagsStateChangedEventArgs(state));
    }
}
