/*
 * Builds, in code, one table row for a device that the tab cannot control, and gives the row's
 * cells, tooltip and context menu their bindings. Bindings without a source resolve against the
 * row's own item, which supplies the name, vendor, type, configurations and incompatibility
 * reasons. Bindings made through ViewModelBinding instead read the tab's DataContext, which
 * supplies the commands and the online, editing and firmware-update flags. A firmware update in
 * progress, read from that DataContext, disables firmware upgrade and configuration selection on
 * the row.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Communication.Exceptions;
using EntityModels.Firmwares;
using EntityModels.Firmwares.ViewModels;
using EntityModels.Screens;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.Classes;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Controls.DeviceManagement;
using TelbeVo.Controls.DeviceManagement.DeviceNamesEditor;
using TelbeVo.Controls.Modals;
using TelbeVo.Controls.Modals.DeviceMenu;
using Model.AuxilliaryDeviceFunctionality;
using Model.DecoratorStreamLog;
using Model.DeviceCommunicationControl;
using Model.DeviceManagement;
using Model.DeviceNames;
using Model.FirmwareUpdate;
using Model.Logging;
using Model.MilanDeviceManagement;
using ViewModels.Devices;
using ViewModels.Devices.DeviceGroups;

namespace TelbeVo.Controls.Devices;

public partial class DevicesMainTab : UserControl
{
    private Control BuildNotControllableRow()
    {
        // A name scope set on the presenter lets the vendor and type text blocks be found by name
        // later, since no XAML loader registers them here.
        var nameScope = new NameScope();
        var presenter = new DataTableCellsPresenter();
        NameScope.SetNameScope(presenter, nameScope);
        presenter.BeginInit();
        presenter.Classes.Add("NotControllableRow");
        presenter.Bind(ToolTip.TipProperty, new Binding("IncompatibilityReasons")
        {
            Converter = this.FindResource("IncompabilityReasonsListConverter") as IValueConverter
        });

        var flyout = new NavigliFlyout();
        var contextMenu = new DeviceContextMenu();
        contextMenu.BeginInit();
        flyout.Content = contextMenu;
        contextMenu.IsIdentifyDisplayed = false;
        // Firmware upgrade appears only in online mode, and unloading the entity appears only when
        // not in online mode.
        contextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeDisplayedProperty, ViewModelBinding("IsOnlineMode"));
        contextMenu.IsResetConfigurationDisplayed = false;
        contextMenu.Bind(DeviceContextMenu.IsUnloadEntityDisplayedProperty, ViewModelBinding("IsOnlineMode", true));
        contextMenu.Bind(DeviceContextMenu.FirmwareUpgradeCommandProperty, ViewModelBinding("FirmwareUpgradeCommand"));
        contextMenu.Bind(DeviceContextMenu.UnloadEntityCommandProperty, ViewModelBinding("UnloadEntityCommand"));
        // The Avalonia "!!" prefix converts the value to a boolean, so a missing or null
        // IsFirmwareUpgradeSupported reads as false.
        contextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeSupportedProperty, new Binding("!!IsFirmwareUpgradeSupported"));
        // An empty binding passes the whole row item, so each command receives the device that was
        // clicked.
        contextMenu.Bind(DeviceContextMenu.CommandParameterProperty, new Binding());
        contextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeEnabledProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("!!IsFirmwareUpgradeSupported"),
                ViewModelBinding("FirmwareUpdate.IsRunning", true)
            }
        });
        // Identify stays hidden through IsIdentifyDisplayed, but its enabled state is still kept
        // to not identifying and no firmware update running.
        contextMenu.Bind(DeviceContextMenu.IsIdentifyEnabledProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("!IsIdentifying"),
                ViewModelBinding("FirmwareUpdate.IsRunning", true)
            }
        });
        // The menu's initialization is closed before the presenter gets the flyout, so its
        // bindings are in place when the row is attached.
        contextMenu.EndInit();
        presenter.ContextFlyout = flyout;

        // An empty panel is added as the first child and fills the first cell position ahead of
        // the name.
        presenter.Children.Add(new Panel());

        var nameText = new TextBlock();
        presenter.Children.Add(nameText);
        nameText.Classes.Add("NonMilanName");
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        nameText.Margin = new Thickness(10, 0, 10, 0);

        var infoGrid = new Grid();
        presenter.Children.Add(infoGrid);
        // The vendor, type and hint block spans four cells of the row in place of separate
        // information columns.
        Grid.SetColumnSpan(infoGrid, 4);
        infoGrid.ColumnDefinitions = new ColumnDefinitions
        {
            new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
            new ColumnDefinition(new GridLength(1, GridUnitType.Star))
        };

        var vendorAndTypePanel = new StackPanel();
        infoGrid.Children.Add(vendorAndTypePanel);
        vendorAndTypePanel.Margin = new Thickness(12, 0, 12, 0);
        vendorAndTypePanel.VerticalAlignment = VerticalAlignment.Center;
        // The fixed width applies only when the resource exists and holds a double; otherwise the
        // panel keeps its automatic width.
        if (this.TryFindResource("DeviceTab_OfflineVendorAndTypeMinWidth", out var width) && width is double widthValue)
            vendorAndTypePanel.Width = widthValue;
        vendorAndTypePanel.HorizontalAlignment = HorizontalAlignment.Left;

        var vendorText = new TextBlock { Name = "TextBlock_DeviceVendor" };
        vendorAndTypePanel.Children.Add(vendorText);
        nameScope.Register("TextBlock_DeviceVendor", vendorText);
        vendorText.Bind(TextBlock.TextProperty, new Binding("VendorName"));
        vendorText.Classes.Add("NonMilanInformationCell");

        var typeText = new TextBlock { Name = "TextBlock_DeviceType" };
        vendorAndTypePanel.Children.Add(typeText);
        nameScope.Register("TextBlock_DeviceType", typeText);
        typeText.Bind(TextBlock.TextProperty, new Binding("DeviceTypeName"));
        typeText.Classes.Add("NonMilanInformationCell");

        var hintText = new TextBlock();
        infoGrid.Children.Add(hintText);
        Grid.SetColumn(hintText, 1);
        hintText.VerticalAlignment = VerticalAlignment.Center;
        hintText.Margin = new Thickness(12, 0, 0, 0);
        hintText.MaxLines = 2;
        hintText.TextWrapping = TextWrapping.Wrap;
        hintText.Text = Properties.Resources.DevicesTab_NonMilan_Hint;
        hintText.Classes.Add("NonMilanInformationCell");

        var configurationPanel = new Panel();
        presenter.Children.Add(configurationPanel);
        // EnableConfigConverter receives three inputs in this order: whether the tab allows
        // configuration editing, the row item itself, and whether device management is allowed.
        configurationPanel.Bind(InputElement.IsEnabledProperty, new MultiBinding
        {
            Converter = this.FindResource("EnableConfigConverter") as IMultiValueConverter,
            Bindings =
            {
                ViewModelBinding("IsConfigurationEditable"),
                new Binding(),
                ViewModelBinding("IsDeviceManagementAllowed")
            }
        });

        var configurationDropDown = new NavigliDropDown();
        configurationDropDown.BeginInit();
        configurationPanel.Children.Add(configurationDropDown);
        configurationDropDown.Bind(ItemsControl.ItemsSourceProperty, new Binding("Configurations"));
        configurationDropDown.Bind(NavigliDropDown.SelectedItemProperty, new Binding("SelectedConfiguration"));
        // Visibility comes from the count converter applied to the row's Configurations collection
        // with the parameter "1".
        configurationDropDown.Bind(Visual.IsVisibleProperty, new Binding("Configurations")
        {
            Converter = this.FindResource("CollectionCountOverConverter") as IValueConverter,
            ConverterParameter = "1"
        });
        configurationDropDown.Classes.Add("Level1");
        configurationDropDown.Classes.Add("DropDownSelectionTint");
        configurationDropDown.VerticalAlignment = VerticalAlignment.Center;
        configurationDropDown.Margin = new Thickness(12, 0, 12, 0);
        // This negated flag adds to the enabled state the panel above already gives, so selection
        // is also locked while a firmware update runs.
        configurationDropDown.Bind(InputElement.IsEnabledProperty, ViewModelBinding("FirmwareUpdate.IsRunning", true));
        configurationDropDown.Bind(NavigliDropDown.CommandProperty, ViewModelBinding("LoadConfigurationCommand"));
        // The parameter is the DataContext of the enclosing row presenter, which is the device
        // item that LoadConfigurationCommand acts on.
        configurationDropDown.Bind(NavigliDropDown.CommandParameterProperty, new Binding("DataContext")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(DataTableCellsPresenter)
            }
        });
        // With a command bound, the selection change is reported through the command alone and not
        // also as a selection-changed event.
        configurationDropDown.SupressSelectionChangedEventWhenCommandInvoked = true;
        configurationDropDown.ItemTemplate = BuildDropDownItemTemplate();
        configurationDropDown.EndInit();

        presenter.EndInit();
        return presenter;
    }

    /// <summary>
    /// Builds a binding from this control's DataContext down the given path, so rows reach the
    /// tab's view model and not their own item.
    /// </summary>
    private Binding ViewModelBinding(string path, bool negate = false)
    {
        // For example, ("FirmwareUpdate.IsRunning", true) yields the path
        // "!DataContext.FirmwareUpdate.IsRunning" on this control, which is true while no update
        // runs.
        return new Binding((negate ? "!" : string.Empty) + "DataContext." + path)
        {
            Source = this
        };
    }
}
