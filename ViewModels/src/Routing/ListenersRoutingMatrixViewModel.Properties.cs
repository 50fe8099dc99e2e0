/*
 * Holds observable state for the listeners routing matrix view model: the toolkit generates a
 * public property that raises change notifications for each marked field, and an event lets
 * subscribers respond to scroll requests for a stream.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using System;
using System.ComponentModel;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    [ObservableProperty]
    private bool _connectStreamIsEnabled;

    /// <summary>
    /// Null means no selection group is currently selected.
    /// </summary>
    [ObservableProperty]
    private IDeviceSelectionGroup? _selectedSelectionGroup;

    [ObservableProperty]
    private ListSortDirection _connectStreamTableSortingDirection;

    [ObservableProperty]
    private bool _showPreviewFeatures;

    public event EventHandler<RoutingTabListenerScrollToItemRequestEventArgs>? ScrollToStreamRequested;
}
