/*
 * Holds the state of a channel-based routing tab: groups of listener endpoints, the full listener
 * and talker collections, and the selected and filtered views derived from them. Changing the
 * selected group, the text filters or the routing-open flag rebuilds FilteredListeners, and
 * FilteredTalkers is rebuilt after it because the talker filter reads the listener filter's
 * result. Device-list change events add and remove listeners and talkers while keeping the
 * selection and the enlightened pair consistent, and fetched updates prune the selection and
 * refresh connection state. Navigating to the tab opens routing on the listeners, navigating away
 * closes it, and CleanUp destroys the groups and empties every collection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NLog;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Services;
using ViewModels.MainWindow;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
///     A <see cref="ObservableObject" /> used by the <see cref="IChannelBasedRoutingMainTabViewModel" />.
/// </summary>
public partial class ChannelBasedRoutingMainTabViewModel(
    IObservableDevicesAccessFactory devicesAccessFactory,
    IUiServices uiServices,
    IDiscoveryViewModelsAccessFactory discoveryViewModelsAccessFactory) : ObservableObject,
    IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    #region members

    #region external services
    #endregion external services

    /// <summary>
    ///     Returns the trimmed value of <see cref="ListenersNameFilter" />. Is null when the filter has not been set or is an
    ///     empty string.
    /// </summary>
    private string? TrimmedListenersNameFilter { get; set; }

    #endregion members

    #region public API

    #region state

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.IsRoutingOpen" />
    public bool IsRoutingOpen
    {
        get;
        private set
        {
            // The result of SetProperty is not checked, so every listener's flag is rewritten on
            // each assignment; listeners created later in RedundantConnectionsDeviceList copy this
            // value at construction.
            SetProperty(ref field, value);

            foreach (var listener in Listeners)
                listener.IsRoutingOpen = value;
        }
    }

    #endregion state

    #region groups

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.Groups" />
    public XObservableCollection<ObservableCBRGroup> Groups { get; private set; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.SelectedGroup" />
    public ObservableCBRGroup? SelectedGroup
    {
        get;
        set
        {
            // Reassigning the same group returns here, so none of the per-listener recalculations
            // below run again.
            if (!SetProperty(ref field, value))
                return;

            // Inactive, overlap and read-only states are refreshed before the filtered list, which
            // also admits members of the new group regardless of the text filters.
            UpdateSelectedInactiveState();
            UpdateSelectedOverlappingState();
            UpdateSelectedReadOnlyState();
            UpdateFilteredListeners();

            OnPropertyChanged(nameof(SelectedGroupName));
            OnPropertyChanged(nameof(IsGroupMenuEnabled));
            OnPropertyChanged(nameof(IsMoreOptionsMenuEnabled));
        }
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.StartCreateNewGroup" />
    public void StartCreateNewGroup()
    {
        // Every existing group name gets HiddenTemporaryIndicator appended; DeleteSelectedGroup
        // strips it again from all names.
        foreach (var group in Groups)
            group.Name += HiddenTemporaryIndicator;

        // The fresh group is selected before it is added, so the setter's recalculations run while
        // Groups does not yet contain it.
        SelectedGroup = ObservableCBRGroup.MakeFreshGroup();
        Groups.Add(SelectedGroup);
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.DeleteSelectedGroup" />
    public void DeleteSelectedGroup()
    {
        // Nothing happens without a selection or for a read-only group.
        if (SelectedGroup is null || SelectedGroup.IsReadOnly)
            return;

        // Disable switches the node model off and closes routing before the group is removed;
        // TryStartCommunication at the end starts communication again.
        Disable();

        // Index of the group before the deleted one: deleting index 2 of 4 gives 1, and after
        // removal Clamp(1, 0, 2) selects that predecessor; deleting index 0 gives -1, clamped to
        // 0, selecting the new first group.
        var index = Groups.IndexOf(SelectedGroup) - 1;

        // A group marked as proposed is only removed from the saved state's list; any other group
        // is destroyed and the result of Destroy is discarded.
        if (SelectedGroup.IsForProposed)
        {
            JsonFileToModel.SavedState.ChannelBasedRoutingGroups.Remove(SelectedGroup.Group);
        }
        else
        {
            _ = SelectedGroup.Destroy();
        }

        _ = Groups.Remove(SelectedGroup);

        // Assigning SelectedGroup here reruns all of its setter's updates for the neighbouring
        // group, or clears the selection when no group is left.
        SelectedGroup = Groups.Count == 0 ? null : Groups[Clamp(index, 0, Groups.Count - 1)];
        Groups.ForEach(group => group.Name = group.Name.Replace(HiddenTemporaryIndicator, string.Empty));

        AllowNodeModel.ConnectionManager.TryStartCommunication();
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.IsGroupMenuEnabled" />
    public bool IsGroupMenuEnabled => SelectedGroup is not null;

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.SelectedGroupName" />
    public string? SelectedGroupName => SelectedGroup?.Name;

    #endregion groups

    #region listeners & talkers

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.Talkers" />
    public XObservableCollection<ObservableDevice> Talkers { get; set; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.Listeners" />
    public XObservableCollection<ObservableCBRListener> Listeners { get; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.SelectedListeners" />
    public XObservableCollection<ObservableCBRListener> SelectedListeners { get; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.FilteredTalkers" />
    public XObservableCollection<ObservableDevice> FilteredTalkers { get; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.FilteredListeners" />
    public XObservableCollection<ObservableCBRListener> FilteredListeners { get; } = [];

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.SelectAllListenersCommand" />
    public IRelayCommand SelectAllListenersCommand => field ??= new RelayCommand(
        delegate
        {
            // The selection is replaced by exactly the currently filtered listeners, and their
            // selection groups are refreshed.
            SelectedListeners.Clear();
            SelectedListeners.AddRange(FilteredListeners);
            UpdateSelectionGroups();

            // When every filtered listener is locked, all listeners are unlocked, not only the
            // filtered ones; canExecute keeps this from running on an empty list.
            if (FilteredListeners.All(listener => listener.IsRoutingLocked))
                UnlockAllListeners();
        },
        canExecute: () => FilteredListeners.Count != 0);

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.UnlockAllListenersCommand" />
    public IRelayCommand UnlockAllListenersCommand => new RelayCommand(
        UnlockAllListeners,
        canExecute: () => SelectedListeners.Any(listener => listener.IsRoutingLocked));

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedListener" />
    public ObservableCBRListener? EnlightenedListener
    {
        get;
        set
        {
            if (!SetProperty(ref field, value))
                return;

            // The talker list depends on the enlightened listener, because text filters apply to
            // talkers only when this listener is the single filtered one.
            UpdateFilteredTalkers();

            OnPropertyChanged(nameof(EnlightenedTalkerVendorAndType));
            OnPropertyChanged(nameof(EnlightenedTalkerName));
            OnPropertyChanged(nameof(EnlightenedTalkerDescription));
            OnPropertyChanged(nameof(EnlightenedTalkerFormat));
        }
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedTalker" />
    public ObservableDevice? EnlightenedTalker
    {
        get;
        set
        {
            if (!SetProperty(ref field, value))
                return;

            // trying to activate listener if talker is active
            if (EnlightenedTalker != null && EnlightenedListener != null && !EnlightenedListener.IsActive)
                EnlightenedListener.RouteNmosSenderOrNull(EnlightenedTalker.Info);

            // The derived talker properties read EnlightenedTalker, so bindings are told to
            // re-read them.
            OnPropertyChanged(nameof(EnlightenedTalkerVendorAndType));
            OnPropertyChanged(nameof(EnlightenedTalkerName));
            OnPropertyChanged(nameof(EnlightenedTalkerDescription));
            OnPropertyChanged(nameof(EnlightenedTalkerFormat));
        }
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedTalkerVendorAndType" />
    public string? EnlightenedTalkerVendorAndType => EnlightenedTalker?.VendorAndType;

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedTalkerName" />
    public string? EnlightenedTalkerName => EnlightenedTalker?.Name;

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedTalkerDescription" />
    public string? EnlightenedTalkerDescription => EnlightenedTalker?.Info.Description;

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.EnlightenedTalkerFormat" />
    public string? EnlightenedTalkerFormat => EnlightenedTalker?.Format;

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.ListenersVendorAndTypeFilter" />
    public string? ListenersVendorAndTypeFilter
    {
        get;
        set
        {
            // Filters are reapplied on every assignment, even when the value is unchanged.
            _ = SetProperty(ref field, value);

            UpdateFilteredListeners();
            UpdateFilteredTalkers();
        }
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.ListenersNameFilter" />
    public string? ListenersNameFilter
    {
        get;
        set
        {
            _ = SetProperty(ref field, value);

            // Stores a copy with surrounding spaces removed and lower-cased; for example "  Mic A
            // " becomes "mic a", and null stays null.
            TrimmedListenersNameFilter = value?.Trim(' ').ToLower();

            UpdateFilteredListeners();
            UpdateFilteredTalkers();
        }
    }

    #endregion listeners & talkers

    #region UI state

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.IsMoreOptionsMenuEnabled" />
    public bool IsMoreOptionsMenuEnabled => SelectedGroup is not null;

    #endregion UI state

    #region updating

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.FetchedUpdate" />
    public void FetchedUpdate(ConnectionData connectionData)
    {
        // The snapshot is taken first so SelectedListeners can be cleared and refilled while
        // iterating; deleted listeners are dropped unless removed listeners are shown.
        var selectedListeners = SelectedListeners.ToList();
        SelectedListeners.Clear();
        selectedListeners.ForEach(delegate (ObservableCBRListener listener)
        {
            if (SavedState.Instance.ShowRemovedListeners || listener.DeviceStatus is not DeviceStatus.Deleted)
                SelectedListeners.Add(listener);
        });
        // Selection groups are refreshed once the selection is rebuilt; connection state comes
        // last because it checks membership in SelectedListeners.
        UpdateSelectionGroups();

        UpdateFilteredListeners();
        UpdateFilteredTalkers();

        UpdateConnectionState(connectionData);
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.RedundantConnectionsDeviceList" />
    public void RedundantConnectionsDeviceList(RedundantConnectionsDeviceListChangedEventArgs e)
    {
        // A removed listener is matched by Equals and only dropped from the selection; it stays in
        // Listeners.
        foreach (var removedListener in e.RemovedListeners)
        {
            var listener = Listeners.FirstOrDefault(listener => listener.Equals(removedListener));
            if (listener is not null)
                _ = SelectedListeners.Remove(listener);
        }

        // Each removed talker is taken out of Talkers, and the enlightened talker is cleared when
        // it is the one removed, which raises its dependent property notifications.
        foreach (var removedTalker in e.RemovedTalkers)
        {
            // When the enlightened listener is routed to the removed talker, its sender is
            // cleared.
            if (EnlightenedListener is not null &&
                EnlightenedListener.ReceiverSender?.TryGetNmosSenderEntityId(out var senderId) == true &&
                senderId.Equals(removedTalker.Id))
            {
                EnlightenedListener.ReceiverSender = null;
            }

            Talkers.Remove(removedTalker);

            if (Equals(EnlightenedTalker, removedTalker))
                EnlightenedTalker = null;
        }

        foreach (var addedListener in e.AddedListeners)
        {
            // An already known listener only has its Hypernym updated; an unknown one is wrapped
            // with the channel access and the tab's current routing flag.
            var existingListener = Listeners.FirstOrDefault(listener => listener.Equals(addedListener));
            if (existingListener is not null)
            {
                if (existingListener.Hypernym != addedListener.Hypernym)
                {
                    Log().Debug($"Updating listener \"{addedListener}\" Hypernym: `{existingListener.Hypernym}` -> `{addedListener.Hypernym}`");

                    existingListener.Hypernym = addedListener.Hypernym;
                }
            }
            else
            {
                var observable = new ObservableCBRListener(devicesAccessFactory.Channel, addedListener)
                {
                    IsRoutingOpen = IsRoutingOpen,
                };
                Listeners.Add(observable);

                // A new listener whose endpoint belongs to the selected group is selected
                // automatically.
                if (SelectedGroup?.Members?.Select(member => member.Endpoint).Contains(observable.Endpoint) == true)
                    _ = SelectedListeners.Add(observable);
            }
        }
        // Selection groups are refreshed once, after all additions.
        UpdateSelectionGroups();

        foreach (var addedTalker in e.AddedTalkers)
        {
            Talkers.Add(addedTalker);
        }

        // Filters are rebuilt after both collections are final, listeners first since the talker
        // filter reads FilteredListeners.
        UpdateFilteredListeners();
        UpdateFilteredTalkers();
    }

    #endregion updating

    #region listener grouping

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.IsSelectedGroupShownInViewModel" />
    public bool IsSelectedGroupShownInViewModel
    {
        get;
        set => SetProperty(ref field, value);
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.IsSelectedGroupInFocus" />
    public bool IsSelectedGroupInFocus
    {
        get;
        set => SetProperty(ref field, value);
    }

    #endregion listener grouping

    #endregion public API

    #region private API

    /// <summary>
    ///     Refreshes the selection groups of the <see cref="SelectedListeners" />.
    /// </summary>
    private void UpdateSelectionGroups()
    {
        // Each selected listener recalculates its selection group against the full Groups list.
        SelectedListeners.ForEach(listener => listener.UpdateSelectionGroup(Groups));
    }

    /// <summary>
    ///     Updates the contents of the <see cref="FilteredListeners" /> collection based on the current filter settings.
    /// </summary>
    private void UpdateFilteredListeners()
    {
        // A listener passes when it is a member of the selected group or matches both text filters
        // (case-insensitive substring, a null filter matches everything), and additionally routing
        // is open or the listener is active; with routing closed, an inactive member of the
        // selected group is excluded.
        FilteredListeners.ReplaceAll(Listeners.Where(
            delegate (ObservableCBRListener listener)
            {
                return (SelectedGroup is not null && SelectedGroup.Members is not null &&
                        SelectedGroup.Members.Select(member => member.Endpoint).Contains(listener.Endpoint)
                    || (listener.VendorAndType.Contains(ListenersVendorAndTypeFilter ?? String.Empty, StringComparison.InvariantCultureIgnoreCase)
                        && listener.Name.Contains(ListenersNameFilter ?? String.Empty, StringComparison.InvariantCultureIgnoreCase)))
                && (IsRoutingOpen || listener.IsActive);
            }));

        // The select-all command's canExecute depends on this count, so it is re-queried when the
        // list becomes empty.
        if (FilteredListeners.Count == 0)
            SelectAllListenersCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    ///     Updates the contents of the <see cref="FilteredTalkers" /> collection based on the current filter settings.
    /// </summary>
    private void UpdateFilteredTalkers()
    {
        // Text filters narrow the talkers only when exactly one listener passes the filters and it
        // is the enlightened one; for example, a name filter that leaves just the enlightened
        // listener also filters talkers by that name. In every other case all talkers are shown.
        var talkersToFilter = FilteredListeners.Count == 1 && EnlightenedListener is not null &&
                              EnlightenedListener.Equals(FilteredListeners.First())
            ? Talkers.Where(talker =>
                talker.VendorAndType.Contains(ListenersVendorAndTypeFilter ?? String.Empty,
                    StringComparison.InvariantCultureIgnoreCase) &&
                talker.Name.Contains(ListenersNameFilter ?? String.Empty,
                    StringComparison.InvariantCultureIgnoreCase))
            : null;
        talkersToFilter ??= Talkers;
        FilteredTalkers.ReplaceAll(talkersToFilter);
    }

    #region update helpers

    /// <summary>
    ///     Unlocks all the listeners that are currently locked, recalculates the routing overlaps and updates the connection
    ///     state of all listeners accordingly.
    /// </summary>
    private void UnlockAllListeners()
    {
        // A snapshot is iterated so the loop does not run over the live collection while listeners
        // change their routing.
        foreach (var listener in Listeners.ToList())
        {
            if (listener.IsRoutingLocked)
            {
                // Only listeners that were locked have their routing destroyed, but every
                // listener's lock flag is cleared.
                listener.DestroyRouting();
            }
            listener.IsRoutingLocked = false;
        }

        // In simulation mode redundancy states are recomputed against all listeners, since
        // unlocking can change them.
        if (ExecutionControl.IsInSimulationMode)
            Listeners.ForEach(listener => listener.UpdateRedundancyStates(Listeners));

        AllowNodeModel.ConnectionManager.TryStartCommunication();
    }

    /// <summary>
    ///     Updates the inactive state of the <see cref="SelectedGroup" />'s interfaces.
    /// </summary>
    private void UpdateSelectedInactiveState()
    {
        // Every member of every group is marked when its endpoint is among the selected group's
        // members; with no selected group every member gets false.
        Groups.ForEach(group => group.Members?.ForEach(@interface => @interface.IsInactive =
            SelectedGroup is not null
            && SelectedGroup.Members is not null
            && SelectedGroup.Members.Select(member => member.Endpoint).Contains(@interface.Endpoint)));
    }

    /// <summary>
    ///     Updates the overlapping state of the <see cref="SelectedGroup" />'s interfaces.
    /// </summary>
    private void UpdateSelectedOverlappingState()
    {
        Listeners.ForEach(listener => listener.RecalculatePotentialOverlaps());
    }

    /// <summary>
    ///     Updates the read-only state of listener interfaces based on the current <see cref="SelectedGroup" />.
    ///     This controls whether routing switches are disabled for the currently selected group.
    /// </summary>
    private void UpdateSelectedReadOnlyState()
    {
        // Without a selected group nothing is read-only and the endpoint set is null; the hash set
        // gives each listener a lookup by endpoint.
        var isGroupReadOnly = SelectedGroup?.IsReadOnly ?? false;
        var selectedGroupEndpoints = SelectedGroup?.Members?.Select(member => member.Endpoint).ToHashSet();

        Listeners.ForEach(listener => listener.UpdateReadOnlyState(isGroupReadOnly, selectedGroupEndpoints));
    }

    /// <summary>
    ///     Updates the connection state of all <see cref="ObservableCBRListener" />s.
    /// </summary>
    private void UpdateConnectionState(ConnectionData connectionData)
    {
        // In simulation mode the selected listeners lose drag assignment and all redundancy states
        // are recomputed from the full listener list.
        if (ExecutionControl.IsInSimulationMode)
        {
            // disable all interface list items of the selected group
            SelectedListeners.ForEach(listener => listener.IsDragAssignmentEnabled = false);
            Listeners.ForEach(listener => listener.UpdateRedundancyStates(Listeners));
        }
        else
        {
            // Otherwise the listener and talker named in the connection data are looked up; a null
            // entry in the data yields no match.
            ObservableCBRListener? observableListener = Listeners.FirstOrDefault(
                delegate (ObservableCBRListener listener)
                {
                    return connectionData.Listener is not null && Equals(listener, connectionData.Listener);
                });

            if (observableListener is not null)
                observableListener.IsDifferentVersion = ExecutionControl.IsDifferentVersion;

            ObservableDevice? observableTalker = Talkers.FirstOrDefault(
                delegate (ObservableDevice talker)
                {
                    return connectionData.Talker is not null && Equals(talker, connectionData.Talker);
                });

            // The connected listener becomes enlightened only when its talker is known and the
            // listener is in the current selection.
            if (observableTalker is not null && SelectedListeners.Contains(observableListener))
                EnlightenedListener = observableListener;
        }
    }

    #endregion update helpers

    /// <summary>
    /// Disables the device model so it cannot be used while changing views.
    /// </summary>
    public void Disable()
    {
        // Setting IsRoutingOpen to false also closes routing on every listener through its setter.
        AllowNodeModel.Instance.IsEnabled = false;
        IsRoutingOpen = false;
    }

    #endregion private API

    #region IAppTab implementation

    /// <inheritdoc cref="IAppTab.CleanUp" />
    public void CleanUp()
    {
        // The selection is cleared first so its setter's recalculations run while the groups still
        // exist; then every group is destroyed before the collections are emptied.
        SelectedGroup = null;
        Groups.ForEach(
            delegate (ObservableCBRGroup group)
            {
                _ = group.Destroy();
            });
        Groups.Clear();

        Talkers.Clear();
        Listeners.Clear();
        SelectedListeners.Clear();
        FilteredTalkers.Clear();
        FilteredListeners.Clear();
    }

    #endregion IAppTab implementation

    #region INavigationAware implementation

    /// <inheritdoc cref="INavigationAware.OnNavigatedTo" />
    public void OnNavigatedTo()
    {
        // The setter already opens routing on each listener; the loop below sets the same flag
        // again.
        IsRoutingOpen = true;

        Listeners.ForEach(listener =>
        {
            listener.IsRoutingOpen = true;
        });

        // Group member states are recalculated and the talker list rebuilt with routing now open.
        UpdateSelectedInactiveState();
        UpdateFilteredTalkers();
    }

    /// <inheritdoc cref="INavigationAware.OnNavigatedFrom" />
    public void OnNavigatedFrom()
    {
        // Only the listeners are closed here; the tab's own IsRoutingOpen flag keeps its value.
        Listeners.ForEach(listener =>
        {
            listener.IsRoutingOpen = false;
        });
    }

    #endregion INavigationAware implementation

    #region IChannelBasedRoutingMainTabViewModel

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.StartCreateNewGroup" />
    void IChannelBasedRoutingMainTabViewModel.StartCreateNewGroup()
    {
        // The explicit interface members forward to the public methods, so both paths run the same
        // logic.
        StartCreateNewGroup();
    }

    /// <inheritdoc cref="IChannelBasedRoutingMainTabViewModel.DeleteSelectedGroup" />
    void IChannelBasedRoutingMainTabViewModel.DeleteSelectedGroup()
    {
        DeleteSelectedGroup();
    }

    #endregion IChannelBasedRoutingMainTabViewModel
}
