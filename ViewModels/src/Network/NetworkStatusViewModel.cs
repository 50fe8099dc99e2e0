/*
 * Groups the errors and diagram view models for the network status view and re-raises the errors
 * view model's toggle as its own ViewToggled, which the tab view model uses to switch between
 * status and configuration.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace ViewModels.Network
{
    public partial class NetworkStatusViewModel : ObservableObject, INetworkStatusViewModel
    {
        public event EventHandler? ViewToggled;

        private readonly INetworkErrorsViewModel _networkErrorsVM;
        private readonly INetworkDiagramViewModel _networkDiagramVM;

        public INetworkErrorsViewModel NetworkErrorsVM => _networkErrorsVM;
        public INetworkDiagramViewModel NetworkDiagramVM => _networkDiagramVM;

        public string Title => "Network status";

        public NetworkStatusViewModel(INetworkErrorsViewModel networkErrorsVM, INetworkDiagramViewModel networkDiagramVM)
        {
            _networkErrorsVM = networkErrorsVM;
            _networkDiagramVM = networkDiagramVM;
            // The lambda discards the original sender and arguments, so subscribers see this
            // object as sender and empty arguments.
            _networkErrorsVM.ViewToggled += (_, _) => OnVisibilityChanged();
        }

        private void OnVisibilityChanged()
        {
            ViewToggled?.Invoke(this, EventArgs.Empty);
        }
    }
}
