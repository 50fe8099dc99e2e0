/*
 * Builds in code the devices-table row for a device that is not registered to unsolicited
 * notifications, as part of the devices tab control. The constructor loads the control's markup.
 * BuildNotControllableRow creates a cells presenter with a tooltip, a limited context menu and a
 * series of child cells, each bound to properties of the row's data context. Its width and
 * converter lookups go through this control, so their results depend on the resources in scope for
 * it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Controls.Common.OnScreenKeyboard;
using TelbeVo.DataFormating;
using TelbeVo.Properties;
using Model;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using ViewModels.Devices;

namespace TelbeVo.Controls.Devices;

/// <summary>
/// The device tab that combines device specific elements with the general device list.
/// </summary>
public partial class DevicesMainTab : UserControl
{
    /// <summary>
    /// Handles the initialization of the component.
    /// </summary>
    public DevicesMainTab()
    {
        // Loads the markup for this partial class, which can supply resources that
        // BuildNotControllableRow later looks up through this control.
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Builds the row of a device that cannot be controlled because it is not registered to unsolicited notifications.
    /// </summary>
    private DataTableCellsPresenter BuildNotControllableRow(IServiceProvider serviceProvider)
    {
        var row = new DataTableCellsPresenter();
        row.Classes.Add("NotControllableRow");
        // The tooltip gives the reason this row is shown differently from a controllable device.
        ToolTip.SetTip(row, TelbeVo.Properties.Resources.DeviceTab_NotRegisteredToUnsol_Tooltip);

        var contextMenu = new DeviceContextMenu();
        contextMenu.IsIdentifyDisplayed = true;
        // Source = this makes the path start at the tab control, so this flag follows the tab's
        // own DataContext rather than the row's device.
        contextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeDisplayedProperty, new Binding("DataContext.IsFirmwareUpgradeDisplayed") { Source = this });
        // Identify stays available while reset, unload and firmware upgrade support are switched
        // off for this row.
        contextMenu.IsResetConfigurationDisplayed = false;
        contextMenu.IsUnloadEntityDisplayed = false;
        contextMenu.IsFirmwareUpgradeSupported = false;
        // An empty Binding hands the row's whole data context to the menu as its command
        // parameter.
        contextMenu.Bind(DeviceContextMenu.CommandParameterProperty, new Binding());

        var flyout = new NavigliFlyout { Content = contextMenu };
        row.ContextFlyout = flyout;

        // An empty panel takes the first cell so that the cells added after it keep their
        // positions.
        row.Children.Add(new Panel());

        var nameText = new TextBlock();
        nameText.Classes.Add("NonMilanName");
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        nameText.Margin = new Thickness(10, 0, 10, 0);
        row.Children.Add(nameText);

        var vendorAndTypeGrid = new Grid();
        // Spanning two columns lets the vendor and type block use the room of two cells.
        Grid.SetColumnSpan(vendorAndTypeGrid, 2);
        vendorAndTypeGrid.ColumnDefinitions = new ColumnDefinitions("Auto,*");
        row.Children.Add(vendorAndTypeGrid);

        var vendorAndTypePanel = new StackPanel();
        vendorAndTypePanel.Margin = new Thickness(12, 0, 12, 0);
        vendorAndTypePanel.VerticalAlignment = VerticalAlignment.Center;
        // The fixed width is set only when the resource exists and holds a double; otherwise the
        // panel keeps its default width.
        if (this.TryFindResource("DeviceTab_OfflineVendorAndTypeMinWidth", out var minWidth) && minWidth is double width)
        {
            vendorAndTypePanel.Width = width;
        }
        vendorAndTypePanel.HorizontalAlignment = HorizontalAlignment.Left;
        vendorAndTypeGrid.Children.Add(vendorAndTypePanel);

        var vendorText = new TextBlock { Name = "TextBlock_DeviceVendor" };
        vendorText.Bind(TextBlock.TextProperty, new Binding("Vendor"));
        vendorText.Classes.Add("NonMilanInformationCell");
        vendorAndTypePanel.Children.Add(vendorText);

        var typeText = new TextBlock { Name = "TextBlock_DeviceType" };
        typeText.Bind(TextBlock.TextProperty, new Binding("DeviceType"));
        typeText.Classes.Add("NonMilanInformationCell");
        vendorAndTypePanel.Children.Add(typeText);

        var firmwareText = new TextBlock
        {
            Name = "TextBlock_DeviceFirmware",
            Margin = new Thickness(12, 0, 6, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        firmwareText.Bind(TextBlock.TextProperty, new Binding("FirmwareVersion"));
        firmwareText.Classes.Add("InformationCell");
        row.Children.Add(firmwareText);

        // The `as` cast yields null if the resource is not an IValueConverter.
        var isEqualEnumConverter = this.FindResource("IsEqualEnumConverter") as IValueConverter;
        var certificationIcon = new Svg(serviceProvider)
        {
            Name = "Svg_CertificationIcon",
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(12, 0, 12, 0),
        };
        // Each class is switched by comparing MilanCompliance with one enum value, so Milan sets
        // only isMilan and MilanCertified sets only isMilanCertified.
        certificationIcon.BindClass("isMilan", new Binding("MilanCompliance") { Converter = isEqualEnumConverter, ConverterParameter = MilanCompliance.Milan }, null);
        certificationIcon.BindClass("isMilanCertified", new Binding("MilanCompliance") { Converter = isEqualEnumConverter, ConverterParameter = MilanCompliance.MilanCertified }, null);
        row.Children.Add(certificationIcon);

        var configurationDropDown = new NavigliDropDown();
        configurationDropDown.Bind(ItemsControl.ItemsSourceProperty, new Binding("Configurations"));
        configurationDropDown.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedConfiguration"));
        // Visibility is decided by the collection-count converter from the Configurations
        // collection, with "1" passed as its parameter.
        configurationDropDown.Bind(Visual.IsVisibleProperty, new Binding("Configurations")
        {
            Converter = this.FindResource("CollectionCountOverConverter") as IValueConverter,
            ConverterParameter = "1",
        });
        configurationDropDown.Classes.Add("Level1");
        configurationDropDown.Classes.Add("DropDownSelectionTint");
        configurationDropDown.VerticalAlignment = VerticalAlignment.Center;
        configurationDropDown.Margin = new Thickness(12, 0, 12, 0);
        // Disabled, the drop-down shows the selected configuration but cannot be used to change
        // it.
        configurationDropDown.IsEnabled = false;
        // Items are drawn with the template built by CreateConfigurationItemTemplate in this same
        // class.
        configurationDropDown.ItemTemplate = CreateConfigurationItemTemplate();
        row.Children.Add(configurationDropDown);

        return row;
    }
}
