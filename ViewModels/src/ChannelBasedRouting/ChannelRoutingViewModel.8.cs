/*
 * Persists the advanced/basic streams toggle, reports it to analytics, and rebuilds every routing
 * list so filtering, map connections, input validation and highlights follow the refreshed items.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.StreamConnections;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
    [ObservableProperty]
    private bool _teachingTipCbrStreamsStreamConnectionIsVisible;

    [ObservableProperty]
    private string? _talkerChannelFilter;

    public ObservableCollection<object> SelectedTalkerStreams { get; }

    public List<object> SelectedTypedTalkerStreams => _selectedTypedTalkerStreams;

    private void SaveShowStreamsSetting()
    {
        _settingsService.CbrSettings.IsRoutingAdvanced = ShowStreams;
        // The analytics state is Advanced when ShowStreams is true and Basic otherwise.
        _analyticsService.CollectCbrState(ShowStreams ? CbrStateAnalyticts.Advanced : CbrStateAnalyticts.Basic);
        InvalidateTeachingTips();
    }

    private void RefreshRoutingItems()
    {
        // OfType skips entries that are not CollapsableItem, and ToList takes a snapshot so each
        // refresh callback runs over a copy rather than the live collection.
        TalkerChannels.OfType<CollapsableItem>().ToList().ForEach(RefreshTalkerChannel);
        ListenerChannels.OfType<CollapsableItem>().ToList().ForEach(RefreshListenerChannel);
        TalkerStreams.OfType<CollapsableItem>().ToList().ForEach(RefreshTalkerStream);
        ListenerStreams.OfType<CollapsableItem>().ToList().ForEach(RefreshListenerStream);
        // These steps run only after all four lists have been refreshed, so they work on the
        // updated items.
        UpdateFiltering();
        UpdateMapConnections();
        ValidateConnectionInputs();
        _highlightState.InvalidateHighlights();
    }
}
