/*
 * Backs a dialog that previews the devices in a saved offline network state and, on confirmation,
 * swaps the loaded virtual entities for the ones in that file. The constructor restores the
 * table's sort column and direction from app settings, and every later change to either is saved
 * back at once. LoadDevices fills the preview list. Apply reports the device count, unloads all
 * virtual entities, loads the file's entities and closes the dialog, while Close reports a cancel
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using ViewModels.Import;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows;

public partial class LoadOfflineNetworkStateViewModel : ObservableObject, ILoadOfflineNetworkStateViewModel
{
    /// <summary>
    /// Highest valid sort column index, so a stored index of 5 is clamped to 2.
    /// </summary>
    private static readonly int _maxDataTableColumnIndex = 2;

    private readonly ILoadOfflineNetworkStateDialogService _dialogService;
    private readonly IDevicesService _devicesService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IAppSettingsService _settingsService;
    private readonly string _filePath;

    [ObservableProperty]
    private int _sortingIndex;

    [ObservableProperty]
    private ListSortDirection _sortingDirection;

    public List<SavedDevice> Devices { get; set; } = new();

    public LoadOfflineNetworkStateViewModel(
        ILoadOfflineNetworkStateDialogService dialogService,
        IDevicesService devicesService,
        IAnalyticsService? analyticsService,
        IAppSettingsService settingsService,
        string filePath)
    {
        _dialogService = dialogService;
        _analyticsService = analyticsService!;
        _settingsService = settingsService;
        _devicesService = devicesService;
        _filePath = filePath;


        SortColumnOption? sortingOption = _settingsService.GetLoadDevicesOfflineSortingSetting();
        // With no stored setting, the table sorts by column 0, ascending.
        SortingIndex = Math.Clamp(sortingOption?.Index ?? 0, 0, _maxDataTableColumnIndex);
        SortingDirection = sortingOption?.Direction ?? ListSortDirection.Ascending;
    }

    public void LoadDevices(NetworkStateData networkStateData)
    {
        foreach (var device in networkStateData.Devices)
        {
            // Entries are appended and the list is never cleared, so loading the same state twice
            // lists each device twice.
            Devices.Add(new SavedDevice(device));
        }
    }

    partial void OnSortingIndexChanged(int value)
    {
        // Both values are saved together, so changing one keeps the other as it is.
        _settingsService.SetLoadDevicesOfflineSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
    }

    partial void OnSortingDirectionChanged(ListSortDirection value)
    {
        _settingsService.SetLoadDevicesOfflineSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
    }

    [RelayCommand]
    public async Task Apply()
    {
        _analyticsService.ReportLoadOfflineNetworkStateApplied(Devices.Count);
        // Unloading comes first so entities from an earlier load are not kept alongside the new
        // ones.
        await _devicesService.UnloadAllVirtualEntities();
        await _devicesService.LoadVirtualEntities(_filePath);

        _dialogService.CloseDialog();
    }

    [RelayCommand]
    public void Close()
    {
        _analyticsService.ReportLoadOfflineNetworkStateCancel();
        _dialogService.CloseDialog();
    }
}
