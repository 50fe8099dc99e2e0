/*
 * Builds, in code, the visual tree for one listener device row of the routing tab, and flags on
 * the shared container when the pointer enters a port box. BuildListenerDeviceItem returns a
 * PortContainer that holds a narrow input-port panel beside a NavigliBox. The box carries lock and
 * identify dots, the device name, vendor and type, an identify toggle and the connection status.
 * Named children are registered in the given name scope so that ElementBinding can find them.
 * Plain bindings read the row's data context, while ThisControlBinding reads the tab's own
 * container.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliGraph;
using ViewModels.Controls;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTab : UserControl
{
    private bool _replacingCrosspointsData = false;
    /// <summary>
    /// Only reacts when the sender is a NavigliBox and the tab's DataContext is a
    /// ChannelBasedRoutingsContainer; in any other case the pointer entry is ignored.
    /// </summary>
    private void OnlyListenerCrosspoint_PointerEnter(object? sender, PointerEventArgs e)
    {
        if (sender is NavigliBox navigliBox
            && DataContext is ChannelBasedRoutingsContainer data)
        {
            data.IsUserInteractionInPorts = true;
        }
    }

    /// <summary>
    /// Uses this control as the binding source instead of the inherited data context, so
    /// "DataContext.X" paths reach the tab's container even inside a row whose DataContext is a
    /// device item; a leading "!" negates the value.
    /// </summary>
    private Binding ThisControlBinding(string path)
    {
        return new Binding(path) { Source = this };
    }

    /// <summary>
    /// The name scope is held only through a WeakReference. Some bindings below are created before
    /// their target name is registered, so the element is looked up through the scope rather than
    /// passed in directly.
    /// </summary>
    private static Binding ElementBinding(INameScope nameScope, string elementName, string path)
    {
        return new Binding(path)
        {
            ElementName = elementName,
            NameScope = new WeakReference<INameScope>(nameScope)
        };
    }

    private Control BuildListenerDeviceItem(object? item, INameScope nameScope)
    {
        var portContainer = new PortContainer();

        // Column 0 sizes to the 8-pixel port panel, and column 1 takes the remaining width for the
        // listener box.
        var rootGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        portContainer.Children.Add(rootGrid);

        // Input port of the listener row
        var inputPort = new Panel();
        rootGrid.Children.Add(inputPort);
        // Flags this panel to NavigliGraph as an input port with input disabled.
        NavigliGraph.SetIsInputPort(inputPort, true);
        NavigliGraph.SetIsInputPortEnabled(inputPort, false);
        // The port mirrors hover on the listener box and the IsSelected state of the nearest
        // ancestor ListBoxItem.
        inputPort.Bind(NavigliGraph.NotifyIsPointerOverProperty,
            ElementBinding(nameScope, "xe_ListenerBox", "IsPointerOver"));
        inputPort.Bind(NavigliGraph.NotifyIsSelectedProperty, new Binding("IsSelected")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBoxItem) }
        });
        inputPort.Width = 8;

        var listenerBox = new NavigliBox();
        rootGrid.Children.Add(listenerBox);
        listenerBox.Name = "xe_ListenerBox";
        // The registered names must match the strings passed to ElementBinding; a mismatch leaves
        // those bindings unresolved.
        nameScope.Register("xe_ListenerBox", listenerBox);
        Grid.SetColumn(listenerBox, 1);
        listenerBox.MaxWidth = 413;
        listenerBox.Height = 37;
        // The `as` cast yields null if the resource is missing or is not a FlyoutBase, leaving the
        // box without a context menu.
        listenerBox.ContextFlyout = this.FindResource("ListenerDeviceContextMenu") as FlyoutBase;
        listenerBox.Classes.Add("ListenerBox");

        // The columns hold the indicators, name, vendor/type and a fixed 32-pixel status column;
        // the enlightenment toggle later shares column 2, right-aligned.
        var boxGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,*,32") };
        listenerBox.Child = boxGrid;

        // Lock and identify indicators
        var dotsPanel = new Panel { Margin = new Thickness(8, 0, 0, 0) };
        boxGrid.Children.Add(dotsPanel);

        // Both dots sit in one Panel and overlap; each is shown only while its flag (IsLocked or
        // IsIdentifying) is true.
        var lockedDot = new CircleItem();
        dotsPanel.Children.Add(lockedDot);
        lockedDot.Classes.Add("lockedDot");
        lockedDot.Bind(Visual.IsVisibleProperty, new Binding("IsLocked"));

        var identifyingDot = new CircleItem();
        dotsPanel.Children.Add(identifyingDot);
        identifyingDot.Classes.Add("Blinking");
        identifyingDot.Classes.Add("IdentifyingDot");
        identifyingDot.Bind(Visual.IsVisibleProperty, new Binding("IsIdentifying"));

        // Device name
        var deviceName = new TextBlock();
        boxGrid.Children.Add(deviceName);
        deviceName.Name = "TextBlock_DeviceName";
        nameScope.Register("TextBlock_DeviceName", deviceName);
        Grid.SetColumn(deviceName, 1);
        deviceName.Classes.Add("ItemDeviceName");
        deviceName.Classes.Add("ListenerName");
        // In compact view the name gets spanWithNextColumn and the full-tip class, otherwise the
        // name-only tip, so exactly one tip class applies at a time.
        deviceName.BindClass("spanWithNextColumn", ThisControlBinding("DataContext.IsCompactView"), null);
        deviceName.BindClass("showDeviceNameTip", ThisControlBinding("!DataContext.IsCompactView"), null);
        deviceName.BindClass("showDeviceFullTip", ThisControlBinding("DataContext.IsCompactView"), null);
        deviceName.BindClass("enlightenmentIsVisible",
            ElementBinding(nameScope, "ToggleButtonListenerEnlightenment", "IsVisible"), null);
        deviceName.Bind(TextBlock.TextProperty, new Binding("DeviceName"));
        deviceName.VerticalAlignment = VerticalAlignment.Center;

        // Vendor and type
        var vendorTypePanel = new StackPanel();
        boxGrid.Children.Add(vendorTypePanel);
        Grid.SetColumn(vendorTypePanel, 2);
        vendorTypePanel.Classes.Add("ItemDeviceVendorTypeContainer");
        vendorTypePanel.BindClass("enlightenmentIsVisible",
            ElementBinding(nameScope, "ToggleButtonListenerEnlightenment", "IsVisible"), null);
        // Hidden in compact view, which is when the device name spans into this column.
        vendorTypePanel.Bind(Visual.IsVisibleProperty, ThisControlBinding("!DataContext.IsCompactView"));
        vendorTypePanel.VerticalAlignment = VerticalAlignment.Center;

        var deviceVendor = new TextBlock();
        vendorTypePanel.Children.Add(deviceVendor);
        deviceVendor.Name = "TextBlock_DeviceVendor";
        nameScope.Register("TextBlock_DeviceVendor", deviceVendor);
        deviceVendor.Bind(TextBlock.TextProperty, new Binding("Vendor"));
        deviceVendor.Classes.Add("ItemDeviceVendorType");

        var deviceType = new TextBlock();
        vendorTypePanel.Children.Add(deviceType);
        deviceType.Name = "TextBlock_DeviceType";
        nameScope.Register("TextBlock_DeviceType", deviceType);
        deviceType.Bind(TextBlock.TextProperty, new Binding("DeviceType"));
        deviceType.Classes.Add("ItemDeviceVendorType");

        // Enlightenment (identify) toggle
        var enlightenmentButton = new NavigliToggleButton();
        boxGrid.Children.Add(enlightenmentButton);
        enlightenmentButton.Name = "ToggleButtonListenerEnlightenment";
        nameScope.Register("ToggleButtonListenerEnlightenment", enlightenmentButton);
        Grid.SetColumn(enlightenmentButton, 2);
        enlightenmentButton.Classes.Add("Level3");
        enlightenmentButton.Classes.Add("ListenerEnlightenmentButton");
        enlightenmentButton.HorizontalAlignment = HorizontalAlignment.Right;
        enlightenmentButton.Bind(Button.CommandProperty, ThisControlBinding("DataContext.EnlightenListenerCommand"));
        // An empty binding passes the row's item itself as the command parameter.
        enlightenmentButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(enlightenmentButton, Properties.Resources.CBR_DevicesList_EnlightenListener_Tooltip);
        // IsChecked is true when IsEqualConverter finds the row item equal to the container's
        // EnlightenedListener. A resource of another type would make the explicit cast throw.
        var isEnlightenedBinding = new MultiBinding
        {
            Converter = (IMultiValueConverter?)this.FindResource("IsEqualConverter")
        };
        isEnlightenedBinding.Bindings.Add(new Binding());
        isEnlightenedBinding.Bindings.Add(ThisControlBinding("DataContext.EnlightenedListener"));
        enlightenmentButton.Bind(ToggleButton.IsCheckedProperty, isEnlightenedBinding);

        // Connection status
        var connectionStatus = new RedundantConnectionStatus();
        boxGrid.Children.Add(connectionStatus);
        Grid.SetColumn(connectionStatus, 3);
        connectionStatus.Classes.Add("Miniature");
        connectionStatus.Classes.Add("CustomOfflineIconColor");
        connectionStatus.Margin = new Thickness(0, 1, 4, 0);
        // Fed from the row's ConnectionsStatus; column 3 is the fixed 32-pixel column.
        connectionStatus.Bind(RedundantConnectionStatus.ViewModelProperty, new Binding("ConnectionsStatus"));
        connectionStatus.HorizontalAlignment = HorizontalAlignment.Center;

        return portContainer;
    }
}
