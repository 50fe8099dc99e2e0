/*
 * Holds the app's user settings as observable properties, along with table sorting and column
 * width options, and also serves as the sampling rate storage. Each named getter and setter covers
 * one fixed table, while the tag-based pair covers any other table keyed by a string. Persist
 * saves the settings asynchronously and RestoreDefaults resets them.
 */
using Model.SamplingRate;
using System.ComponentModel;
using System.Threading.Tasks;
using ViewModels.Settings;

namespace ViewModels.Services.Interfaces;

public interface IAppSettingsService : INotifyPropertyChanged, INotifyPropertyChanging, ISamplingRateStorageService
{
    bool ShowPreviewFeatures { get; set; }
    bool UseItalicNamesForVirtualEntities { get; set; }
    ColorMode ColorModeSettings { get; set; }
    Freq SamplingRateCachedValue { get; set; }
    TeachingTipsSettings TeachingTipsSettings { get; set; }
    WindowPositionSettings WindowPositionSettings { get; set; }
    SelectionGroupsSettings SelectionGroupsSettings { get; set; }
    /// <summary>
    /// VersionHistorySettings and NetworkDiagramSettings have no setter here, so callers cannot
    /// swap these objects through this interface.
    /// </summary>
    VersionHistorySettings VersionHistorySettings { get; }
    NetworkDiagramSettings NetworkDiagramSettings { get; }
    AppViewMode AppViewModeSettings { get; set; }
    CbrSettings CbrSettings { get; set; }

    SortColumnOption GetChannelBasedOverviewTalkersSortingSetting();
    SortColumnOption GetChannelBasedOverviewListenersSortingSetting();
    SortColumnOption GetConnectStreamSortingSetting();
    SortColumnOption GetLoadDevicesOfflineSortingSetting();
    SortColumnOption GetDevicesTabSortingSetting();
    SortColumnOption GetRoutingTabSortingSetting();
    SortColumnOption GetNetworkErrorSortingSetting();
    /// <summary>
    /// The tag-based getter and setter serve tables that have no named method; the same tag string
    /// must be used for both reading and writing.
    /// </summary>
    SortColumnOption GetSortingSetting(string tag);
    ColumnsWidthOption GetDevicesTabColumnsWidthSetting();
    ColumnsWidthOption GetColumnsWidthSetting(string tag);
    Task Persist();
    void RestoreDefaults();
    void SetSortingSetting(string tag, SortColumnOption currentSorting);
    void SetChannelBasedOverviewTalkersSortingSettings(SortColumnOption currentSorting);
    void SetChannelBasedOverviewListenersSortingSettings(SortColumnOption currentSorting);
    void SetConnectStreamSortingSetting(SortColumnOption currentSorting);
    void SetLoadDevicesOfflineSortingSetting(SortColumnOption currentSorting);
    void SetDevicesTabSortingSetting(SortColumnOption currentSorting);
    void SetRoutingTabSortingSetting(SortColumnOption currentSorting);
    void SetNetworkErrorSortingSetting(SortColumnOption currentSorting);
    void SetColumnsWidthSetting(string tag, ColumnsWidthOption currentWidths);
    void SetDevicesTabColumnsWidthSetting(ColumnsWidthOption currentWidths);
}
