/*
 * Reads and updates per-table display settings (a sort column and column widths) kept in the
 * in-memory settings object under a string tag per data table. Each getter returns null when the
 * tag has no entry. Each setter stores a copy of the existing entry with only its own field
 * changed, or creates an entry with the other field null. This lets sort and width settings for
 * one tag exist side by side.
 */
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.SamplingRate;
using Newtonsoft.Json;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Settings;

// ReSharper disable once CheckNamespace
namespace ViewModels.Services;

/// <summary>
/// Provides centralized access to application settings, including data table display
/// configurations and column width preferences.
/// </summary>
/// <remarks>Use distinct tags for each data table to avoid unintended conflicts or data loss when reading or
/// writing settings.</remarks>
public partial class AppSettingsService : ObservableObject, IAppSettingsService
{
    #region Data table settings tags
    
    private static readonly string _channelBasedOverviewTalkersDataTableTag;
    private static readonly string _channelBasedOverviewListenersDataTableTag;
    private static readonly string _connectStreamDataTableTag;
    private static readonly string _devicesTabTableTag;
    private static readonly string _routingDevicesDataTableTag;
    private static readonly string _loadDevicesOfflineDataTableTag;
    private static readonly string _networkErrorDataTableTag;
    
    #endregion
    
    private readonly IAppSettingsFileService _appSettingsFileService;
    private readonly IWindowPositionService _windowPositionService;
    /// <summary>
    /// Every accessor below reads and replaces entries in this object's data-table map, which is
    /// keyed by tag.
    /// </summary>
    private AppSettings _settings;
    
    /// <inheritdoc/>
    public SortColumnOption? GetSortingSetting(string dataTableTag)
    {
        // Null when the tag has no entry, and also when the entry was created by the width setter,
        // which leaves the sort column null.
        return _settings.DataTableSettings.Settings.TryGetValue(dataTableTag, out var displaySettings) 
                   ? displaySettings.SortColumn 
                   : null;
    }
    
    /// <inheritdoc/>
    public void SetSortingSetting(string dataTableTag, SortColumnOption sortingSetting)
    {
        if (_settings.DataTableSettings.Settings.TryGetValue(dataTableTag, out var displaySettings))
        {
            // The with expression copies the entry and keeps its stored widths. The copy must be
            // written back, because the original entry is left unchanged.
            _settings.DataTableSettings.Settings[dataTableTag] =
                displaySettings with { SortColumn = sortingSetting };
        }
        else
        {
            // First setting for this tag, so widths start null until SetColumnsWidthSetting is
            // called.
            _settings.DataTableSettings.Settings[dataTableTag] = new DataTableDisplaySettings(sortingSetting, null);
        }
    }

    /// <inheritdoc/>
    public ColumnsWidthOption? GetColumnsWidthSetting(string dataTableTag)
    {
        return _settings.DataTableSettings.Settings.TryGetValue(dataTableTag, out var displaySettings) 
                   ? displaySettings.ColumnsWidth 
                   : null;
    }
    
    /// <inheritdoc/>
    public void SetColumnsWidthSetting(string dataTableTag, ColumnsWidthOption? columnsWidthSetting)
    {
        // Mirrors the sort setter and keeps the stored sort column. A null argument clears the
        // widths but keeps the entry.
        if (_settings.DataTableSettings.Settings.TryGetValue(dataTableTag, out var displaySettings))
        {
            _settings.DataTableSettings.Settings[dataTableTag] =
                displaySettings with { ColumnsWidth = columnsWidthSetting };
        }
        else
        {
            // The new entry has a null sort column, so GetSortingSetting returns null for this
            // tag.
            _settings.DataTableSettings.Settings[dataTableTag] = new DataTableDisplaySettings(null, columnsWidthSetting);
        }
    }
}
