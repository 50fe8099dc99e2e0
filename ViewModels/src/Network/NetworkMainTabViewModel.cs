/*
 * Holds the network tab's state: selection and visibility flags exposed as generated observable
 * properties, plus the status and configuration view models it switches between. Toggle events
 * from either child flip IsStatusVisible. Navigation requests choose which interface the status
 * diagram shows.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using ViewModels.Navigation;

namespace ViewModels.Network
{
    public partial class NetworkMainTabViewModel : ObservableObject, INetworkMainTabViewModel, IAppTab, INavigationAware
    {
        /// <summary>
        /// The toolkit source generator turns each of these fields into a public property
        /// (IsTabSelected and so on) that raises change notifications, so assign through those
        /// properties rather than the fields or views won't update.
        /// </summary>
        [ObservableProperty]
        private bool _isTabSelected;
        [ObservableProperty]
        private bool _isTabSelectable;
        [ObservableProperty]
        private bool _isTabVisible;
        [ObservableProperty]
        private bool _isStatusVisible;

        private readonly INetworkStatusViewModel _networkStatusVM;
        private readonly INetworkConfigurationViewModel _networkConfigurationVM;
        private readonly string _tabNameKey;

        public NetworkMainTabViewModel(string tabNameKey, INetworkStatusViewModel networkStatusVM, INetworkConfigurationViewModel networkConfigurationVM)
        {
            _tabNameKey = tabNameKey;
            _networkStatusVM = networkStatusVM;
            _networkConfigurationVM = networkConfigurationVM;
            // The status part shows first; either part's toggle switches to the other one.
            _isStatusVisible = true;
            // Both events share one handler, so each toggle from either child inverts the flag
            // once; after construction it is only ever inverted, never set directly.
            _networkStatusVM.ViewToggled += NetworkStatusVM_VisibilityChanged;
            _networkConfigurationVM.ViewToggled += NetworkStatusVM_VisibilityChanged;
        }

        public void ProcessNavigation(NavigationRequestedEventArgs e)
        {
            // Requests that name neither interface leave the diagram's current setting untouched.
            if (e.NetworkTabInterface == NetworkTabInterface.Primary)
            {
                NetworkStatusVM.NetworkDiagramVM.DisplaySecondaryInterface = false;
            }
            else if (e.NetworkTabInterface == NetworkTabInterface.Secondary)
            {
                NetworkStatusVM.NetworkDiagramVM.DisplaySecondaryInterface = true;
            }
        }

        private void NetworkStatusVM_VisibilityChanged(object? sender, EventArgs e)
        {
            IsStatusVisible = !IsStatusVisible;
        }

        public INetworkConfigurationViewModel NetworkConfigurationVM
        {
            get { return _networkConfigurationVM; }
        }

        public INetworkStatusViewModel NetworkStatusVM
        {
            get { return _networkStatusVM; }
        }

        public string TabNameKey => _tabNameKey;

        public string TabName => _tabNameKey;
    }
}
