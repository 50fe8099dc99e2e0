/*
 * Keeps the devices table's column widths in line with the width settings shared through
 * GlobalConverters. The constructor applies the widths for the listed columns once. Outside the
 * designer it also subscribes to the width-change event, and each change applies the widths again
 * and switches the device list's grouping off and back on.
 */
using System;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Converters;
using ViewModels;

namespace TelbeVo.Controls.Devices;

public partial class DevicesMainTab : UserControl
{
  #region CONSTRUCTORS
  public DevicesMainTab()
  {
    InitializeComponent();

    GlobalConverters.InitializeDevicesTableColumnWidth(ResizableColumns);

    // In the designer the static event is not subscribed, so previewing the control registers no
    // handler.
    if (Design.IsDesignMode == false)
      GlobalConverters.OnDevicesColumnWidthChanged += OnColumnWidthChanged;
  }
  #endregion

  #region PROPERTIES
  /// <summary>
  /// A column left out of this array is not passed to InitializeDevicesTableColumnWidth, either at
  /// construction or when widths change.
  /// </summary>
  public static readonly string[] ResizableColumns =
  {
    GlobalConverters.DevicesColumnNames.COL_CIRCLE_LED,         GlobalConverters.DevicesColumnNames.COL_DEVICENAME,
    GlobalConverters.DevicesColumnNames.COL_DEVICECONNECTONS,   GlobalConverters.DevicesColumnNames.COL_UPTIME,
    GlobalConverters.DevicesColumnNames.COL_BATTINFO,           GlobalConverters.DevicesColumnNames.COL_RSSIINFO,
    GlobalConverters.DevicesColumnNames.COL_DEVICEFW,           GlobalConverters.DevicesColumnNames.COL_SPEC,
    GlobalConverters.DevicesColumnNames.COL_CRYPTOIDINFO,       GlobalConverters.DevicesColumnNames.COL_STATE,
    GlobalConverters.DevicesColumnNames.COL_RECORDING,          GlobalConverters.DevicesColumnNames.COL_BATTERY_ICON,
    GlobalConverters.DevicesColumnNames.COL_RSSI_ICON,          GlobalConverters.DevicesColumnNames.COL_SAMPLINGRATE,
    GlobalConverters.DevicesColumnNames.COL_LOCK_TIME,          GlobalConverters.DevicesColumnNames.COL_CERTIFYICON,
    GlobalConverters.DevicesColumnNames.COL_MULTIPAIRICON,      GlobalConverters.DevicesColumnNames.COL_BLUETOOTH_PAIRED,
    GlobalConverters.DevicesColumnNames.COL_BLUETOOTH_ADDRESS,  GlobalConverters.DevicesColumnNames.COL_BT_CONNECTIONSTATE,
    GlobalConverters.DevicesColumnNames.COL_TYPE,               GlobalConverters.DevicesColumnNames.COL_DEVICE_COMMAND,
    GlobalConverters.DevicesColumnNames.COL_FIRMWARE_UPDATE,    GlobalConverters.DevicesColumnNames.COL_CLOUD_CONNECTION,
    GlobalConverters.DevicesColumnNames.COL_SDCARD_STATE
  };
  #endregion

  #region METHODS
  private void OnColumnWidthChanged(object? sender, EventArgs e)
  {
    GlobalConverters.InitializeDevicesTableColumnWidth(ResizableColumns);
    // Setting false and then true leaves the list grouped, as before. The extra step turns it into
    // two real changes to IsGrouped, not a repeat of the same value.
    xe_DevicesList.IsGrouped = false;
    xe_DevicesList.IsGrouped = true;
  }
  #endregion
}
