/*
 * Tracks whether the app runs online, offline or in an indeterminate mode, switching
 * asynchronously and exposing an event for mode changes.
 */
using System;
using System.Threading.Tasks;

namespace Model.OnlineMode;

public enum OperationMode
{
    Indeterminate,
    Online,
    Offline
}

public interface IOnlineModeStateService
{
    OperationMode State { get; }
    Task SetOnlineMode();
    Task SetOfflineMode(bool loadDevices);

    event EventHandler<OperationModeChangedEventArgs> OperationModeChanged;
}
