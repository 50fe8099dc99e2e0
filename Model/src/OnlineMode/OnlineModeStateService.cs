/*
 * Switches the program between online and offline operation. It stops the reconnectable services,
 * builds a new gRPC channel to the matching endpoint, then restarts the services. The state passes
 * through Indeterminate during each switch, and each state change raises OperationModeChanged with
 * the old and new modes.
 */
using Communication.Interfaces;
using Model.Utils;
using NLog;
using System;
using System.Threading.Tasks;

namespace Model.OnlineMode
{
    public class OnlineModeStateService : IOnlineModeStateService
    {
        private readonly IServicesManager _servicesManager;
        private readonly IAdaptersManager _adaptersManager;

        /// <summary>
        /// Starts as Indeterminate, the enum's default first member, until a mode is set.
        /// </summary>
        private OperationMode _state;

        public OnlineModeStateService(IServicesManager servicesManager, IAdaptersManager adaptersManager)
        {
            _servicesManager = servicesManager;
            _adaptersManager = adaptersManager;
        }

        public event EventHandler<OperationModeChangedEventArgs> OperationModeChanged;

        public Task SetOfflineMode(bool loadCurrentDevices)
        {
            return SetMode(false, loadCurrentDevices);
        }

        public Task SetOnlineMode()
        {
            return SetMode(true, false);
        }

        public async Task SetMode(bool onlineMode, bool loadCurrentDevices)
        {
            // Setup always runs, even if the requested mode is already active, and it leaves the
            // state at Indeterminate, so the check below passes after a normal setup.
            await StopAndSetupServices(onlineMode, loadCurrentDevices);

            OperationMode newMode = onlineMode  ? OperationMode.Online : OperationMode.Offline;
            if (State != newMode)
            {
                ChangeStateAndNotify(newMode);
                await StartServices();
            }
        }

        private async Task StopAndSetupServices(bool online, bool loadCurrentDevices)
        {
            // Services stop before the channel is replaced, and observers see Indeterminate while
            // the switch is underway.
            await _servicesManager.StopReconnectableServices();
            ChangeStateAndNotify(OperationMode.Indeterminate);

            if (online)
            {
                _adaptersManager.CreateGrpcChannel(_adaptersManager.OnlineAddress);
            }
            else
            {
                // The loadCurrentDevices flag is only used here; the online path ignores it.
                var offlineEndpointInfo = await _adaptersManager.ControllerNetworkStateAdapter.CreateOfflineEndpoint(loadCurrentDevices);
                // Offline keeps the online address and swaps only its port for the one the offline
                // endpoint reports.
                _adaptersManager.CreateGrpcChannel(StringUtils.ReplacePort(_adaptersManager.OnlineAddress, offlineEndpointInfo.Port));
            }
        }

        private async Task StartServices()
        {
            await _servicesManager.StartReconnectableServices();
        }

        private void ChangeStateAndNotify(OperationMode newState)
        {
            var oldState = State;
            _state = newState;
            // Also raised when the old and new states are equal, for example Indeterminate to
            // Indeterminate on repeated switches.
            OperationModeChanged?.Invoke(this, new OperationModeChangedEventArgs(oldState, newState));
        }

        public OperationMode State
        {
            get { return _state; }
        }
    }
}
