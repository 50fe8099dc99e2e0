/*
 * Resolves each navigation request to a target place, reports some requests to analytics, then
 * raises NavigationRequested so listeners perform the move. It also tracks the selected tab and
 * raises TabChanged with the new and previous tab. A request names either a concrete place or an
 * abstract one that is resolved against a view mode.
 */
using System.Runtime.InteropServices;
using Communication.Interfaces.MessageCenter;
using Model.Analytics;
using ViewModels.Services.Interfaces;

namespace ViewModels.Navigation;

public class NavigationService : INavigationService
{
    private readonly IAppViewModeService _viewModeService;
    private readonly IAnalyticsService _analyticsService;

    /// <summary>
    /// Holds null until the first NotifyTabChanged, so SelectedTab and the first OldTab can be null.
    /// </summary>
    private IAppTab _selectedTab = null!;

    public NavigationService(IAppViewModeService viewModeService, IAnalyticsService analyticsService)
    {
        _viewModeService = viewModeService;
        _analyticsService = analyticsService;
    }

    public event EventHandler<NavigationRequestedEventArgs>? NavigationRequested;
    public event EventHandler<TabChangedEventArgs>? TabChanged;

    public void Navigate(NavigationRequest request)
    {
        // A concrete TargetApplicationPlace takes precedence; otherwise TargetAbstractPlace must
        // be set, because its Value is read without a check.
        var targetPlace = request.TargetApplicationPlace ?? ApplicationPlaceUtils.Resolve(request.TargetAbstractPlace!.Value, GetViewMode(request));
        var eventArgs = new NavigationRequestedEventArgs(request, targetPlace);
        
        // Analytics are reported before any handler runs, so reporting still happens if a handler
        // throws.
        ReportAnalytics(request, eventArgs);
        
        NavigationRequested?.Invoke(this, eventArgs);
    }

    private AppViewMode GetViewMode(NavigationRequest request)
    {
        var viewMode = _viewModeService.AppViewMode;
        if (request.OriginInfo.IgnorePersistedDecision)
        {
            return viewMode;
        }

        // The ranges depend on the enum's declared order: an origin from RoutingTab through
        // RoutingTabTalkers resolves against Matrix, and an origin in the channel-based range
        // resolves against Channels.
        return request.Place switch
        {
            >= ApplicationPlace.RoutingTab and <= ApplicationPlace.RoutingTabTalkers => AppViewMode.Matrix,
            >= ApplicationPlace.ChannelBasedRoutingTab and <= ApplicationPlace.ChannelBasedRoutingTabTalkers => AppViewMode.Channels,
            _ => _viewModeService.AppViewMode
        };
    }

    private void ReportAnalytics(NavigationRequest request, NavigationRequestedEventArgs args)
    {
        // This is the reverse of GetViewMode: only requests that ignore the persisted decision are
        // reported.
        if (!request.OriginInfo.IgnorePersistedDecision)
        {
            return;
        }

        // A message-center origin reports only its message type, or nothing when that type is
        // null.
        if (request.Place == ApplicationPlace.MessageCenter)
        {
            if (request.OriginMessageCenterMessageType != null)
            {
                _analyticsService.ReportMessageCenterNavigation(request.OriginMessageCenterMessageType.Value);
            }
            return;
        }

        string? talkerChannel = null;
        if (request.TargetTalkerChannel != null)
        {
            talkerChannel = request.TargetTalkerChannel.Value.ToString();
        }

        var origin = request.Place.ToAnalytics();
        var destination = args.TargetPlace.ToAnalytics();
        
        _analyticsService.ReportNavigation(origin, destination, talkerChannel);
    }

    public void NotifyTabChanged(IAppTab appTab)
    {
        // The old value is captured before the swap so handlers receive both tabs; on the first
        // call it is null.
        var previousSelectedTab = _selectedTab;
        _selectedTab = appTab;
        TabChanged?.Invoke(this, new TabChangedEventArgs(appTab, previousSelectedTab));
    }

    public IAppTab SelectedTab => _selectedTab;
}
