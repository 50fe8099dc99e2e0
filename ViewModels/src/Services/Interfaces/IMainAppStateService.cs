using System;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces;

/// <summary>
/// Online or offline mode, and the app's busy state.
/// </summary>
public interface IMainAppStateService
{
    bool IsOnlineMode { get; }

    bool IsOfflineMode { get; }

    /// <summary>
    /// True while a switch between online and offline mode is running.
    /// </summary>
    bool IsOperationModeChangeInProgress { get; }

    bool IsProcessing { get; }

    bool IsDebug { get; }

    /// <summary>
    /// The tabs' session (bound as Session): the model services run, online or offline.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Busy: an operation or a mode change is running.
    /// </summary>
    bool IsBusy { get; }

    /// <summary>
    /// No change may be made while busy.
    /// </summary>
    bool IsReadOnly { get; }

    /// <summary>
    /// Raised when the mode is about to change.
    /// </summary>
    event EventHandler<AppModeChangingEventArgs>? OnlineModeChange;
    event EventHandler<AppProcessingChangedEventArgs>? IsProcessingChanged;

    Task ToggleOnlineModeAsync();

    /// <summary>
    /// Enters offline mode from the onboarding flow (the offline-mode tip's Try out) when online.
    /// </summary>
    Task TeachingEnterOnlineModeAsync();
}
