/*
 * Holds the observable state of the devices tab's table, restores sorting and column widths from
 * app settings, and saves the widths back whenever they change. It also keeps the sorted list of
 * available sampling rates in step with the general sampling rate from the sampling-rate service.
 * On each change, the new frequency is inserted if absent and becomes both the current and the
 * selected rate, and it is then checked for non-compliant devices.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Versioning;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Model;
using Model.SamplingRate;
using NLog;
using Sentry;
using ViewModels.CommandArgs;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using TeachingTip = ViewModels.Teaching.TeachingTip;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    [ObservableProperty]
    private bool _canChangeConfiguration;

    [ObservableProperty]
    private bool _isOnlineMode;

    [ObservableProperty]
    private string _nameFilter;

    [ObservableProperty]
    private Freq _selectedSamplingRate;

    [ObservableProperty]
    private Dictionary<string, string> _clockDomainsMap;

    [ObservableProperty]
    private string _firmwareFilter;

    [ObservableProperty]
    private bool _isTabSelectable;

    [ObservableProperty]
    private bool _canFirmwareUpdateSelected;

    [ObservableProperty]
    private string _vendorAndTypeFilter;

    [ObservableProperty]
    private int _selectedItemsCount;

    [ObservableProperty]
    private ListSortDirection _sortingDirection;

    [ObservableProperty]
    private bool _isTabVisible;

    [ObservableProperty]
    private bool _isFilterOpen;

    private void LoadTableSettings()
    {
        var sortColumnOption = _appSettingsService.GetDevicesTabSortingSetting();
        // With no stored option the index falls back to 1, and stored values are clamped to 1..4,
        // so 7 becomes 4 and 0 becomes 1.
        SortingIndex = Math.Clamp(sortColumnOption?.Index ?? 1, 1, 4);
        SortingDirection = sortColumnOption?.Direction ?? ListSortDirection.Ascending;

        var columnsWidthOption = _appSettingsService.GetDevicesTabColumnsWidthSetting();
        // If no widths are stored, ColumnsWidth keeps whatever value it already had.
        if (columnsWidthOption != null)
        {
            ColumnsWidth = columnsWidthOption.Values.ToList();
        }
    }

    partial void OnColumnsWidthChanged(List<double> value)
    {
        // The collection expression passes a new collection built from the list's items.
        _appSettingsService.SetDevicesTabColumnsWidthSetting(new ColumnsWidthOption([.. value]));
    }

    private void OnSamplingRateService_GeneralSamplingRateChanged(object? sender, GeneralSamplingRateChangedEventArgs e)
    {
        // A real frequency displaces the Empty placeholder, while an Empty event leaves it in
        // place.
        if (e.Frequency != Freq.Empty)
        {
            AvailableSamplingRates.Remove(Freq.Empty);
        }

        if (!AvailableSamplingRates.Contains(e.Frequency))
        {
            InsertAvailableSamplingRate([e.Frequency]);
        }

        CurrentSamplingRate = e.Frequency;
        SelectedSamplingRate = e.Frequency;
        // True when at least one device is resolved as non-compliant for the new rate.
        IsAnyDeviceNotCompliant = ResolveNonCompliantDevices(e.Frequency).Count > 0;
    }

    /// <summary>
    /// Each rate goes before the first entry that is not smaller, so for a list [a, c] with a &lt;
    /// b &lt; c, b lands at index 1. The index carries over between items, so the input must
    /// already be ascending.
    /// </summary>
    private void InsertAvailableSamplingRate(IEnumerable<Freq> samplingRates)
    {
        var index = 0;
        foreach (var samplingRate in samplingRates)
        {
            while (index < AvailableSamplingRates.Count && AvailableSamplingRates[index] < samplingRate)
            {
                index++;
            }

            AvailableSamplingRates.Insert(index, samplingRate);
        }
    }
}
