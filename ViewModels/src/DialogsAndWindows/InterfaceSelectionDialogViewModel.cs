using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.NetworkInterfaces;
using NLog;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces.Dialogs;
using CoreNetworkInterface = Model.NetworkInterfaces.NetworkInterface;

namespace ViewModels.DialogsAndWindows
{
    /// <summary>
    /// ViewModel for the Interface Selection dialog that allows users to configure primary and secondary network interfaces.
    /// Provides interface selection capabilities with validation and availability tracking.
    /// </summary>
    public partial class InterfaceSelectionDialogViewModel : ObservableObject, IInterfaceSelectionDialogViewModel, IDisposable
    {
        #region bool variables

        [ObservableProperty]
        private bool _isPrimaryInterfaceOnline;

        [ObservableProperty]
        private bool _isSecondaryInterfaceOnline;
        #endregion bool variables
        /// <summary>
        /// Model/Infrastructure State
        /// </summary>
        #region Backing Fields
        private readonly INetworkStateService _networkStateService;
        private readonly IGenericDialogService<InterfaceSelectionDialogViewModel> _dialogService;
        private readonly INetworkInterfaceService _networkInterfaceService;
        #endregion Backing Fields
        /// <summary>
        /// Observable Properties - these automatically generate properties and notify changes
        /// Collections for binding to UI controls
        /// </summary>
        #region Observable Properties
        #region ObservableCollection Properties
        [ObservableProperty]
        private ObservableCollection<ObservableNetworkInterface> _availablePrimaryInterfaces;

        [ObservableProperty]
        private ObservableCollection<ObservableNetworkInterface> _availableSecondaryInterfaces;

        [ObservableProperty]
        private ObservableCollection<ObservableNetworkInterface> _interfaces;
        #endregion ObservableCollection Properties

        #region ObservableNetworkInterface Properties
        [ObservableProperty]
        private ObservableNetworkInterface? _selectedPrimaryInterface;

        [ObservableProperty]
        private ObservableNetworkInterface? _selectedSecondaryInterface;
        #endregion ObservableNetworkInterface Properties
        #endregion Observable Properties
        /// <summary>
        /// Constructor
        /// initialize the InterfaceSelectionDialogViewModel with network services and dialog services.
        /// Sets up initial interface collections and selections
        /// </summary>
        #region Constructor
        public InterfaceSelectionDialogViewModel(INetworkStateService networkStateService,
                                                 IGenericDialogService<InterfaceSelectionDialogViewModel> dialogService,
                                                 INetworkInterfaceService networkInterfaceService)
        {
            // Store references to injected services
            _networkStateService = networkStateService;
            _dialogService = dialogService;
            _networkInterfaceService = networkInterfaceService;

            // Subscribe to events to track interface changes
            _networkStateService.InterfaceChanged += InterfaceChanged!;
            _networkStateService.InterfaceStatusChanged += InterfaceStatusChanged!;
            _networkInterfaceService.InterfaceCollectionChanged += InterfaceCollectionChanged!;

            // Initialize the _interfaces collection:
            // Create a new list containing the primary (index 0) and secondary (index 1) interfaces
            // If you're only updating the selected interface properties,
            // there's no need to re-initialize the entire _interfaces collection.
            Interfaces = new ObservableCollection<ObservableNetworkInterface>(_networkInterfaceService.AvailableInterfaces
                .Select(networkInterface => new ObservableNetworkInterface(networkInterface)));

            // Start with empty available lists; they are filled from Interfaces
            AvailablePrimaryInterfaces = [];
            AvailableSecondaryInterfaces = [];

            // Initialize currently selected primary and secondary interface from _networkStateService
            SelectedPrimaryInterface = new(_networkStateService.PrimaryInterface);
            SelectedSecondaryInterface = new(_networkStateService.SecondaryInterface);

            // Update available options for both primary and secondary
            UpdateAvailablePrimaryInterfaces();
            UpdateAvailableSecondaryInterfaces();

            // Track online/offline status of the interfaces
            IsPrimaryInterfaceOnline = _networkStateService.IsPrimaryInterfaceOnline;
            IsSecondaryInterfaceOnline = _networkStateService.IsSecondaryInterfaceOnline;
        }
        #endregion Constructor

        /// <summary>
        /// The Result property is used to determine the DialogResult.
        /// After the dialog is closed, this property should reflect the user's decision.
        /// </summary>
        public bool? Result { get; set; }
        /// <summary>
        /// Commands
        /// defined two commands, Confirm and Cancel, to handle user interactions
        /// </summary>
        #region Commands
        [RelayCommand]
        void Confirm()
        {
            // This assumes both selections are non-null. A selection that an interface update
            // cleared would throw here.
            _networkStateService.SetNetworkInterfaces(
                SelectedPrimaryInterface!.CoreInterface,
                SelectedSecondaryInterface!.CoreInterface
            );

            // Result is set before closing, so whoever reads it after the dialog closes sees the
            // user's choice.
            Result = true;
            _dialogService.CloseDialog();
        }

        [RelayCommand]
        void Cancel()
        {
            // Nothing is saved, and the service keeps its previous primary and secondary.
            Result = false;
            _dialogService.CloseDialog();
        }
        #endregion Commands
        /// <summary>
        /// Properties change
        /// </summary>
        #region On-Properties Changed
        /// <summary>
        /// This method is triggered every time the value of the SelectedPrimaryInterface property changes
        /// When SelectedPrimaryInterface changes, SelectedSecondaryInterface should update accordingly
        /// </summary>
        /// <param name="value"></param>
        partial void OnSelectedPrimaryInterfaceChanged(ObservableNetworkInterface? value)
        {
            // Clearing a selection leaves the other list as it is. The swapped-out interface comes
            // back only the next time a filter runs.
            if (value is null)
                return;

            // Update the available options for both primary and secondary
            UpdateAvailableSecondaryInterfaces();

            // One interface can't be both primary and secondary: a secondary that is missing or
            // now equals the primary falls back to the "not selected" entry.
            if (SelectedSecondaryInterface is null || (SelectedSecondaryInterface.Id == value.Id && !value.IsEmptyInterface))
            {
                SelectedSecondaryInterface = Interfaces.FirstOrDefault(networkInterface => networkInterface.IsEmptyInterface);
            }

            // The primary list is filtered again against the secondary, which may have just
            // changed above.
            FilterAvailableInterfaces(AvailablePrimaryInterfaces, SelectedSecondaryInterface);
        }
        partial void OnSelectedSecondaryInterfaceChanged(ObservableNetworkInterface? value)
        {
            if (value is null)
                return;

            // Ensure the full set of available primary interfaces remain available,
            // filter the full set of primary interfaces by `value` (which is now the selected secondary interface)
            // then remove selecteed secondary from the available primary list
            FilterAvailableInterfaces(AvailablePrimaryInterfaces, value);
        }
        #endregion On-Properties Changed
        /// <summary>
        /// Interface Updates
        /// called when network state service notifies of interface changes.
        /// List of available interfaces, Update the `Interfaces` collection and also
        /// `AvailablePrimaryInterfaces` and `AvailableSecondaryInterfaces` are updated when collection changes.
        /// </summary>
        #region Interface Updates
        private void UpdateInterfaces()
        {
            ObservableCollection<ObservableNetworkInterface> interfaces = [];

            foreach (INetworkInterface networkInterface in _networkInterfaceService.AvailableInterfaces)
            {
                // Keep the "not selected" entry, the current selections and every enabled interface
                if (CoreNetworkInterface.NotSelected.Equals(networkInterface)
                    || networkInterface.Equals(SelectedPrimaryInterface)
                    || networkInterface.Equals(SelectedSecondaryInterface)
                    || networkInterface.IsEnabled)
                {
                    interfaces.Add(new ObservableNetworkInterface(networkInterface));
                }
            }

            // Assigning the property replaces the collection and calls OnInterfacesChanged, which
            // passes the new list on to the interface service.
            Interfaces = interfaces;
        }

        private void UpdateAvailablePrimaryInterfaces()
        {
            // Merge the full set of interfaces into the available primary list,
            // then remove the selected secondary from it
            FilterAvailableInterfaces(AvailablePrimaryInterfaces, SelectedSecondaryInterface);
        }

        private void UpdateAvailableSecondaryInterfaces()
        {
            // Merge the full set of interfaces into the available secondary list,
            // then remove the selected primary from it
            FilterAvailableInterfaces(AvailableSecondaryInterfaces, SelectedPrimaryInterface);
        }

        private void UpdateSelectedInterfaces()
        {
            // This runs after Interfaces has been replaced, so the selections point at objects in
            // the new collection. If an Id is no longer present the selection becomes null, and a
            // null selection stays null.
            SelectedPrimaryInterface = Interfaces.FirstOrDefault(i => i.Id == SelectedPrimaryInterface?.Id);
            SelectedSecondaryInterface = Interfaces.FirstOrDefault(i => i.Id == SelectedSecondaryInterface?.Id);
        }

        private void UpdateInterfacesStatus()
        {
            IsPrimaryInterfaceOnline = _networkStateService.IsPrimaryInterfaceOnline;
            IsSecondaryInterfaceOnline = _networkStateService.IsSecondaryInterfaceOnline;
        }
        #endregion Interface Updates
        /// <summary>
        /// Brings the given list in line with Interfaces and removes the specified interface from it
        /// </summary>
        /// <param name="allInterfaces">Collection of available network interfaces that is updated in place</param>
        /// <param name="removedInterface">Network interface to exclude from available options (prevents selecting same interface for both primary and secondary)</param>
        #region Filter Available Interfaces
        private void FilterAvailableInterfaces(ObservableCollection<ObservableNetworkInterface> allInterfaces,
                                               ObservableNetworkInterface? removedInterface)
        {
            // Add every known interface that is missing, keeping the list sorted
            foreach (ObservableNetworkInterface ni in Interfaces)
            {
                // Contains uses the interfaces' own equality. After UpdateInterfaces builds new
                // wrapper objects, whether an old entry still counts as present depends on that
                // equality.
                if (allInterfaces.Contains(ni))
                    continue;

                // Insert before the first entry that sorts after ni, so a list that is already
                // sorted stays sorted. Each insert widens the sorted part, so the order holds as
                // long as the list was sorted before the call.
                ObservableNetworkInterface? nextInterface = allInterfaces.FirstOrDefault(existing => existing.CompareTo(ni) > 0);

                if (nextInterface is null)
                    allInterfaces.Add(ni);
                else
                    allInterfaces.Insert(allInterfaces.IndexOf(nextInterface), ni);
            }

            // Remove interfaces that are no longer known
            for (int index = allInterfaces.Count - 1; index >= 0; index--)
            {
                if (!Interfaces.Contains(allInterfaces[index]))
                    allInterfaces.RemoveAt(index);
            }

            // Remove the interface selected on the other side, unless it is the empty interface
            ObservableNetworkInterface? matchingInterface = Interfaces.FirstOrDefault(existing => existing.Id == removedInterface?.Id);

            // The empty interface stays in both lists, so both sides can show the not-selected
            // choice at the same time.
            if (matchingInterface is not null && !matchingInterface.IsEmptyInterface)
                allInterfaces.Remove(matchingInterface);
        }
        #endregion Filter Available Interfaces
        /// <summary>
        /// Event Handlers
        /// Refresh the interface collections, selections and status when the network services report changes.
        /// </summary>
        #region Event Handlers
        private void InterfaceChanged(object sender, InterfaceChangedEventArgs e)
        {
            UpdateInterfaces();
            // The order matters. Interfaces must be rebuilt before the selections are remapped,
            // and the selections must be final before the available lists are filtered against
            // them.
            UpdateSelectedInterfaces();
            UpdateAvailablePrimaryInterfaces();
            UpdateAvailableSecondaryInterfaces();
        }
        private void InterfaceStatusChanged(object sender, InterfaceStatusChangedEventArgs e)
        {
            UpdateInterfacesStatus();
        }
        /// <summary>
        /// Interface collection has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InterfaceCollectionChanged(object sender, NetworkInterfaceCollectionChangedEventArgs e)
        {
            UpdateInterfaces();
            UpdateSelectedInterfaces();
            UpdateAvailablePrimaryInterfaces();
            UpdateAvailableSecondaryInterfaces();
        }
        #endregion Event Handlers
        /// <summary>
        /// Dispose of resources and unsubscribe from network service events
        /// </summary>
        #region Dispose()
        public void Dispose()
        {
            // The delegates must be equal to the ones subscribed in the constructor, which holds
            // because they are the same method group on this instance.
            _networkStateService.InterfaceChanged -= InterfaceChanged!;
            _networkStateService.InterfaceStatusChanged -= InterfaceStatusChanged!;
            _networkInterfaceService.InterfaceCollectionChanged -= InterfaceCollectionChanged!;
        }
        #endregion Dispose()
    }
}
