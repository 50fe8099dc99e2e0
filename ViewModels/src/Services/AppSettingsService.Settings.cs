/*
 * Holds the application settings in one AppSettings object, which is loaded from the settings file
 * service at construction and completed by WithDefaults so that no section is null. Each property
 * reads from that object and writes back through SetProperty, using a lambda that sets the field
 * on it. Table sorting and column widths are kept per table under tag strings, with one getter and
 * setter pair per table. Persist saves the object together with the current window position, and
 * RestoreDefaults removes the file and starts again from an empty AppSettings.
 */
using Model.SamplingRate;
using ViewModels.Services.Interfaces;
using ViewModels.Settings;

namespace ViewModels.Services;

/// <summary>
/// The settings as the view models read and change them, kept in the settings file.
/// </summary>
public partial class AppSettingsService
{
    /// <summary>
    /// The tags are set once, before any instance exists. Each table's getter and setter pass the
    /// same tag to the generic helpers, and the devices tab uses one tag for both sorting and
    /// column widths.
    /// </summary>
    static AppSettingsService()
    {
        _channelBasedOverviewTalkersDataTableTag = "ChannelBasedOverviewTalkers";
        _channelBasedOverviewListenersDataTableTag = "ChannelBasedOverviewListeners";
        _connectStreamDataTableTag = "ConnectStream";
        _devicesTabTableTag = "DevicesTab";
        _routingDevicesDataTableTag = "RoutingDevices";
        _loadDevicesOfflineDataTableTag = "LoadDevicesOffline";
        _networkErrorDataTableTag = "NetworkErrors";
    }

    public AppSettingsService(IAppSettingsFileService appSettingsFileService, IWindowPositionService windowPositionService)
    {
        _appSettingsFileService = appSettingsFileService;
        _windowPositionService = windowPositionService;
        // A loaded file may be missing sections, so they are filled in before any property reads
        // them.
        _settings = WithDefaults(appSettingsFileService.LoadSettings());
    }

    public bool ShowPreviewFeatures
    {
        get => _settings.ShowPreviewFeatures;
        set => SetProperty(_settings.ShowPreviewFeatures, value, _settings, (settings, v) => settings.ShowPreviewFeatures = v);
    }

    public bool UseItalicNamesForVirtualEntities
    {
        get => _settings.UseItalicNamesForVirtualEntities;
        set => SetProperty(_settings.UseItalicNamesForVirtualEntities, value, _settings, (settings, v) => settings.UseItalicNamesForVirtualEntities = v);
    }

    public ColorMode ColorModeSettings
    {
        get => _settings.ColorMode;
        set => SetProperty(_settings.ColorMode, value, _settings, (settings, v) => settings.ColorMode = v);
    }

    public Freq SamplingRateCachedValue
    {
        get => _settings.SamplingRate.Frequency;
        // Unlike the other setters, this one replaces the whole SamplingRateSettings with a new
        // object that holds only the frequency.
        set => SetProperty(_settings.SamplingRate.Frequency, value, _settings, (settings, v) => settings.SamplingRate = new SamplingRateSettings { Frequency = v });
    }

    public TeachingTipsSettings TeachingTipsSettings
    {
        get => _settings.TeachingTips;
        set => SetProperty(_settings.TeachingTips, value, _settings, (settings, v) => settings.TeachingTips = v);
    }

    public SelectionGroupsSettings SelectionGroupsSettings
    {
        get => _settings.Selection;
        set => SetProperty(_settings.Selection, value, _settings, (settings, v) => settings.Selection = v);
    }

    public VersionHistorySettings VersionHistorySettings
    {
        get => _settings.VersionHistorySettings;
        set => SetProperty(_settings.VersionHistorySettings, value, _settings, (settings, v) => settings.VersionHistorySettings = v);
    }

    public WindowPositionSettings WindowPositionSettings
    {
        get => _settings.WindowPositioning;
        set => SetProperty(_settings.WindowPositioning, value, _settings, (settings, v) => settings.WindowPositioning = v);
    }

    public NetworkDiagramSettings NetworkDiagramSettings
    {
        get => _settings.NetworkDiagramSettings;
        set => SetProperty(_settings.NetworkDiagramSettings, value, _settings, (settings, v) => settings.NetworkDiagramSettings = v);
    }

    public AppViewMode AppViewModeSettings
    {
        get => _settings.AppViewMode;
        set => SetProperty(_settings.AppViewMode, value, _settings, (settings, v) => settings.AppViewMode = v);
    }

    public CbrSettings CbrSettings
    {
        get => _settings.CbrSettings;
        set => SetProperty(_settings.CbrSettings, value, _settings, (settings, v) => settings.CbrSettings = v);
    }

    /// <summary>
    /// Each getter passes its table's tag, and the ! turns the helper's nullable result into the
    /// declared non-null type without a check.
    /// </summary>
    public SortColumnOption GetChannelBasedOverviewTalkersSortingSetting() => GetSortingSetting(_channelBasedOverviewTalkersDataTableTag)!;
    public SortColumnOption GetChannelBasedOverviewListenersSortingSetting() => GetSortingSetting(_channelBasedOverviewListenersDataTableTag)!;
    public SortColumnOption GetConnectStreamSortingSetting() => GetSortingSetting(_connectStreamDataTableTag)!;
    public SortColumnOption GetLoadDevicesOfflineSortingSetting() => GetSortingSetting(_loadDevicesOfflineDataTableTag)!;
    public SortColumnOption GetDevicesTabSortingSetting() => GetSortingSetting(_devicesTabTableTag)!;
    public SortColumnOption GetRoutingTabSortingSetting() => GetSortingSetting(_routingDevicesDataTableTag)!;
    public SortColumnOption GetNetworkErrorSortingSetting() => GetSortingSetting(_networkErrorDataTableTag)!;
    public ColumnsWidthOption GetDevicesTabColumnsWidthSetting() => GetColumnsWidthSetting(_devicesTabTableTag)!;

    public void SetChannelBasedOverviewTalkersSortingSettings(SortColumnOption currentSorting) => SetSortingSetting(_channelBasedOverviewTalkersDataTableTag, currentSorting);
    public void SetChannelBasedOverviewListenersSortingSettings(SortColumnOption currentSorting) => SetSortingSetting(_channelBasedOverviewListenersDataTableTag, currentSorting);
    public void SetConnectStreamSortingSetting(SortColumnOption currentSorting) => SetSortingSetting(_connectStreamDataTableTag, currentSorting);
    public void SetLoadDevicesOfflineSortingSetting(SortColumnOption currentSorting) => SetSortingSetting(_loadDevicesOfflineDataTableTag, currentSorting);
    public void SetDevicesTabSortingSetting(SortColumnOption currentSorting) => SetSortingSetting(_devicesTabTableTag, currentSorting);
    public void SetRoutingTabSortingSetting(SortColumnOption currentSorting) => SetSortingSetting(_routingDevicesDataTableTag, currentSorting);
    public void SetNetworkErrorSortingSetting(SortColumnOption currentSorting) => SetSortingSetting(_networkErrorDataTableTag, currentSorting);
    public void SetDevicesTabColumnsWidthSetting(ColumnsWidthOption currentWidths) => SetColumnsWidthSetting(_devicesTabTableTag, currentWidths);

    /// <summary>
    /// Writes the settings, with the window where it is now, to the settings file.
    /// </summary>
    public Task Persist()
    {
        // The live window position replaces whatever WindowPositionSettings held, so a value set
        // through that property is overwritten on every save.
        _settings.WindowPositioning = _windowPositionService.GetWindowPosition();
        // The save task is returned without being awaited, so the caller decides whether to wait
        // for it.
        return _appSettingsFileService.SaveSettings(_settings);
    }

    /// <summary>
    /// Drops the settings file and goes back to the defaults; every setting reports a change.
    /// </summary>
    public void RestoreDefaults()
    {
        // The file is removed before the in-memory settings are rebuilt from a new AppSettings run
        // through WithDefaults.
        _appSettingsFileService.RemoveSettingsFile();
        _settings = WithDefaults(new AppSettings());
        // An empty property name is the INotifyPropertyChanged way of saying that every property
        // may have changed.
        OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// A settings file that lacks a section, or none at all, leaves it null: each is given its
    /// default.
    /// </summary>
    private static AppSettings WithDefaults(AppSettings settings)
    {
        // DataTableSettings must exist here because the next line reads its Settings dictionary.
        settings.DataTableSettings ??= new DataTableSettings();
        settings.DataTableSettings.Settings ??= new Dictionary<string, DataTableDisplaySettings>();
        // Selection groups start as an empty collection, so readers can enumerate them straight
        // away.
        settings.Selection ??= new SelectionGroupsSettings { Groups = [] };
        settings.SamplingRate ??= new SamplingRateSettings();
        settings.TeachingTips ??= new TeachingTipsSettings();
        settings.VersionHistorySettings ??= new VersionHistorySettings();
        settings.NetworkDiagramSettings ??= new NetworkDiagramSettings();
        settings.CbrSettings ??= new CbrSettings();
        // WindowPositioning is filled in here too, although Persist overwrites it from the window
        // position service on every save.
        settings.WindowPositioning ??= new WindowPositionSettings();
        return settings;
    }
}
