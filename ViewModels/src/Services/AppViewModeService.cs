/*
 * Stores the chosen app view mode in settings, reports it to analytics and notifies subscribers.
 * The property and the Get/Set methods share one path, and reads come straight from settings with
 * no cached copy.
 */
using Model.Analytics;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public class AppViewModeService : IAppViewModeService
{
    private readonly IAppSettingsService _settings;
    private readonly IAnalyticsService _analyticsService;

    public AppViewModeService(IAppSettingsService settings, IAnalyticsService analyticsService)
    {
        _settings = settings;
        _analyticsService = analyticsService;
    }

    public event EventHandler<AppViewModeChangedEventArgs>? AppViewModeChanged;

    public AppViewMode AppViewMode
    {
        get => GetViewMode();
        set => SetViewMode(value);
    }

    public void SetViewMode(AppViewMode viewMode)
    {
        // The order is settings, then analytics, then the event, so handlers that read AppViewMode
        // during the event see the new value.
        _settings.AppViewModeSettings = viewMode;
        _analyticsService.CollectSelectedAppViewMode(ToAnalyticsEnum(viewMode));
        AppViewModeChanged?.Invoke(this, new AppViewModeChangedEventArgs(viewMode));
    }

    /// <summary>
    /// Returns whatever settings hold, which may differ from the last value passed here if settings
    /// were changed elsewhere.
    /// </summary>
    public AppViewMode GetViewMode()
    {
        return _settings.AppViewModeSettings;
    }

    private AppViewModeAnalytics ToAnalyticsEnum(AppViewMode defaultViewMode)
    {
        // Only Matrix and Channels are mapped; any other value throws before analytics or the event
        // are reached, but after the setting was already stored.
        return defaultViewMode switch
        {
            AppViewMode.Matrix => AppViewModeAnalytics.Matrix,
            AppViewMode.Channels => AppViewModeAnalytics.Channels,
            _ => throw new ArgumentOutOfRangeException(nameof(defaultViewMode), defaultViewMode, null)
        };
    }
}
