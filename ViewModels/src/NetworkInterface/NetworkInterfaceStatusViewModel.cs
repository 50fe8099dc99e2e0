using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.NetworkInterfaces;
using System;
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.NetworkInterface
{
    /// <summary>
    /// ViewModel für den <see cref="T:System.Net.NetworkInformation.NetworkInterface" />-Status
    /// </summary>
    public partial class NetworkInterfaceStatusViewModel : ObservableObject, INetworkInterfaceStatusViewModel
    {
        /// <summary>
        /// Gibt an, ob Vorschau-Features angezeigt werden oder nicht
        /// </summary>
        [ObservableProperty]
        private bool _showPreviewFeatures;
        /// <summary>
        /// Wird aufgerufen, wenn eine Interface-Einstellungs geändert wird und sendet die Änderungen an das Gerät im UDP-Server
        /// </summary>
        public event EventHandler<InterfaceChangedEventArgs>? InterfaceChanged;
        /// <summary>
        /// Gibt an, ob die primäre Schnittstelle online ist
        /// </summary>
        [ObservableProperty]
        private bool _isPrimaryInterfaceOnline;
        /// <summary>
        /// Gibt an, ob die sekundäre Schnittstelle online ist
        /// </summary>
        [ObservableProperty]
        private bool _isSecondaryInterfaceOnline;
        /// <summary>
        /// Gibt die primäre Schnittstelle im Observable-Format zurück
        /// </summary>
        [ObservableProperty]
        private ObservableNetworkInterface _primaryInterface;
        /// <summary>
        /// Gibt die sekundäre Schnittstelle im Observable-Format zurück
        /// </summary>
        [ObservableProperty]
        private ObservableNetworkInterface _secondaryInterface;
        /// <summary>
        /// Gibt die Anzahl ohne redundaten Wächter zurück
        /// </summary>
        [ObservableProperty]
        private int _devicesCountWithoutRedundantControl;
        private readonly IFilteredDevicesService _filteredDevicesService;
        private readonly IMainAppStateService _mainAppStateService;

        public IMainAppStateService AppState => _mainAppStateService;
        private readonly IGenericDialogService<InterfaceSelectionDialogViewModel> _interfaceSelectionDialogService;
        private readonly IGenericDialogService<IMissingRedundantControlDialogViewModel> _redundantInfoDialogService;

        /// <summary>
        /// CTOR. Initialisiert eine neue Instanz der <see cref="T:ViewModels.NetworkInterface.NetworkInterfaceStatusViewModel" />-Klasse.
        /// </summary>
        /// <param name="settingsService">Service für die Einstellungen des Programmes</param>
        /// <param name="filterDevicesService">Gefiltertes Geräte-Service</param>
        /// <param name="mainAppStateService">Status-Service des Main-UAP</param>
        /// <param name="interfaceSelectionDialogService">Service für den Schnittstellenauswahl-Dialog</param>
        /// <param name="redundantInfoDialogService">Redundante Gerät nicht gefunden-Dialog Service</param>
        public NetworkInterfaceStatusViewModel(IAppSettingsService settingsService, IFilteredDevicesService filterDevicesService, INetworkStateService networkStateService, IMainAppStateService mainAppStateService, IGenericDialogService<InterfaceSelectionDialogViewModel> interfaceSelectionDialogService, IGenericDialogService<IMissingRedundantControlDialogViewModel> redundantInfoDialogService)
        {
            // The flag is read once up front because the subscription below only fires on later
            // changes.
            ShowPreviewFeatures = settingsService.ShowPreviewFeatures;
            // Every settings change, whatever property it concerns, re-reads the preview flag; the
            // setter only raises a notification when the value actually differs.
            settingsService.PropertyChanged += (object _, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                ShowPreviewFeatures = settingsService.ShowPreviewFeatures;
            };
            _filteredDevicesService = filterDevicesService;
            _mainAppStateService = mainAppStateService;
            _interfaceSelectionDialogService = interfaceSelectionDialogService;
            _redundantInfoDialogService = redundantInfoDialogService;
            _filteredDevicesService.DeviceCollectionChanged += (object _, DeviceCollectionChangedEventArgs e) =>
            {
                // The count always follows the size of the latest collection reported by the
                // filtered-devices service and is zero only if that collection is empty.
                DevicesCountWithoutRedundantControl = e.All.Count;
            };
            // The interfaces the controller is on, and whether they are up, come from the network
            // state; these subscriptions are never removed, so this instance stays reachable as
            // long as that service lives.
            PrimaryInterface = new ObservableNetworkInterface(networkStateService.PrimaryInterface);
            SecondaryInterface = new ObservableNetworkInterface(networkStateService.SecondaryInterface);
            IsPrimaryInterfaceOnline = networkStateService.IsPrimaryInterfaceOnline;
            IsSecondaryInterfaceOnline = networkStateService.IsSecondaryInterfaceOnline;
            networkStateService.InterfaceChanged += FilteredDevices_NetworkInterfaceChanged;
            networkStateService.InterfaceStatusChanged += FilteredDevices_NetworkInterfaceStatusChanged;
        }

        /// <summary>
        /// Setzt die Einstellungen der Netzwerk-Schnittstelle auf dem Gerät
        /// </summary>
        /// <param name="e">Schnittstelleneinstellungsdaten</param>
        private void FilteredDevices_NetworkInterfaceChanged(object sender, InterfaceChangedEventArgs e)
        {
            // Index 0 is the primary and index 1 the secondary interface; any other index, or a
            // null interface, leaves both properties unchanged. A new observable wrapper is
            // created each time so the property setter raises a change notification.
            if (e.NetworkInterface != null)
            {
                if (e.InterfaceIndex == 0)
                {
                    PrimaryInterface = new ObservableNetworkInterface(e.NetworkInterface);
                }
                else if (e.InterfaceIndex == 1)
                {
                    SecondaryInterface = new ObservableNetworkInterface(e.NetworkInterface);
                }
            }
            // The handler is copied to a local first so that an unsubscribe on another thread
            // between the null check and the call cannot cause a NullReferenceException. The
            // request is forwarded even when NewInterface is null, so subscribers must handle a
            // missing interface.
            EventHandler<InterfaceChangedEventArgs>? interfaceChangeWasRequested = InterfaceChanged;
            if (interfaceChangeWasRequested != null)
            {
                interfaceChangeWasRequested(this, e);
            }
        }

        /// <summary>
        /// Setzt die Schnittstelleneinstellungen auf dem lokalen Gerät
        /// </summary>
        /// <param name="e">Schnittstelleneinstellungsdaten</param>
        private void FilteredDevices_NetworkInterfaceStatusChanged(object sender, InterfaceStatusChangedEventArgs e)
        {
            // Only indices 0 and 1 are mapped; status reports for any other interface index are
            // ignored.
            if (e.NetworkInterfaceId == 0)
            {
                IsPrimaryInterfaceOnline = e.IsEnabled;
            }
            else if (e.NetworkInterfaceId == 1)
            {
                IsSecondaryInterfaceOnline = e.IsEnabled;
            }
        }

        /// <summary>
        /// Öffnet das UAP für die Netzwerk-Schnittstellenauswahl
        /// </summary>
        /// <param name="parameter">Parameter. Default ist null</param>
        [RelayCommand]
        private async Task ShowInterfaceSelectionDialog(object parameter = null)
        {
            // The dialog's view model is resolved by the dialog service and reads the present
            // interfaces itself.
            await _interfaceSelectionDialogService.ShowDialog();
        }

        /// <summary>
        /// Zeigt das UAP für das redundante Gerät, welches nicht gefunden werden kann
        /// </summary>
        /// <param name="parameter">Parameter</param>
        [RelayCommand]
        private async Task ShowRedundantInfoDialog(object parameter = null)
        {
            // The dialog service takes a window or a window title as owner; the dialog's view
            // model lists the devices without redundant control itself.
            await _redundantInfoDialogService.ShowDialog();
        }
    }
}
