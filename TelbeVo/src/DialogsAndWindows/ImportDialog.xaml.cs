/*
 * Builds in code the template for each target row of the import dialog's mapping list. Each row is
 * a map item whose port removes the item and whose content is a drag receiver. The receiver wraps
 * a box holding a grid of device fields, an identify button, an error icon and error labels. Row
 * controls bind to the row's own data item. Dialog-level values are reached by element name
 * through the dialog's name scope: commands, drag state and header widths. The template therefore
 * needs elements with those names in the dialog's markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Import;
using System;

namespace TelbeVo.DialogsAndWindows;

using Svg = TelbeVo.Controls.Common.Svg;
public partial class ImportDialog : DragableWindow
{
    #region Item

    /// <summary>
    /// Base URI given to each Svg, so relative asset paths such as the identify icon resolve
    /// against the application's avares resources.
    /// </summary>
    private static readonly Uri SvgBaseUri = new("avares://TelbeVo/");

    /// <summary>
    /// Each read creates a new template, and the template calls BuildTargetMapItem per realized
    /// item. Every row therefore gets its own control tree, drag receiver and name registrations.
    /// </summary>
    private FuncDataTemplate<object> TargetMapItemTemplate => new(BuildTargetMapItem);

    private Control BuildTargetMapItem(object item, INameScope nameScope)
    {
        // Target rows never start a connection from their port. Connections reach them through the
        // drag receiver's drop command set below.
        var mapItem = new NavigliTargetMapItem
        {
            CanStartConnection = false,
        };
        mapItem.Classes.Add("CommonMapItem");
        mapItem.Classes.Add("TargetMapItem");

        // The receiver is created before it becomes the row's content because the map item's
        // drag-state classes use it as their binding source. isDragOver and isDragOverValid follow
        // the receiver's properties.
        var dragReceiver = new DragReceiver();
        mapItem.BindClass("isDragOver", new Binding("IsDragOver") { Source = dragReceiver }, null);
        mapItem.BindClass("isDragOverValid", new Binding("IsDragOverValid") { Source = dragReceiver }, null);

        // Port
        var port = new Border();
        port.Classes.Add("Port");
        port.Classes.Add("TargetPort");
        // Releasing the pointer on the port invokes RemoveCommand on the DataContext of the
        // element named thisControl. The empty Binding passes the row's own data item as the
        // parameter.
        var portReleasedTrigger = new EventTriggerBehavior { EventName = "PointerReleased" };
        var portReleasedAction = new InvokeCommandAction();
        portReleasedAction.Bind(InvokeCommandAction.CommandProperty, BindToDialogElement("thisControl", "DataContext.RemoveCommand"));
        portReleasedAction.Bind(InvokeCommandAction.CommandParameterProperty, new Binding());
        portReleasedTrigger.Actions.Add(portReleasedAction);
        Interaction.GetBehaviors(port).Add(portReleasedTrigger);
        var portIcon = new Svg(SvgBaseUri)
        {
            Width = 9,
            Height = 9,
        };
        // Binding the foreground to a resource observable, rather than reading the brush once,
        // lets the icon follow later changes to the Purple4Brush resource.
        portIcon.Bind(TemplatedControl.ForegroundProperty, portIcon.GetResourceObservable("Purple4Brush"));
        port.Child = portIcon;
        mapItem.Port = port;

        // Drag receiver
        mapItem.Content = dragReceiver;
        dragReceiver.Name = "xe_TargetItemDragReceiver";
        // Registration goes into the per-row name scope, so each row can repeat the same name
        // without clashing with other rows.
        nameScope.Register("xe_TargetItemDragReceiver", dragReceiver);
        // The drop command is read from the thisControl element itself, not from its DataContext
        // as the remove and identify commands are.
        dragReceiver.Bind(DragReceiver.DropCommandProperty, BindToDialogElement("thisControl", "TargetDropCommand"));
        dragReceiver.Classes.Add("DragReceiver");
        // The converter receives, in this order, whether a drag is in progress, this row's data
        // item and the dragged item. Reordering these bindings changes the converter's inputs.
        var validDropBinding = new MultiBinding
        {
            Converter = this.FindResource("ValidDropConverter") as IMultiValueConverter,
        };
        validDropBinding.Bindings.Add(BindToDialogElement("xe_DragArea", "IsDragging"));
        validDropBinding.Bindings.Add(new Binding());
        validDropBinding.Bindings.Add(BindToDialogElement("xe_DragArea", "DraggingData"));
        // IsDropValid is recomputed whenever any of the three inputs changes, for example when the
        // drag area starts or stops dragging.
        dragReceiver.Bind(DragReceiver.IsDropValidProperty, validDropBinding);

        // Row content
        var rowContent = new NavigliBox();
        dragReceiver.Children.Add(rowContent);
        rowContent.Name = "xe_RowContent";
        nameScope.Register("xe_RowContent", rowContent);
        rowContent.Classes.Add("ItemBox");
        // The leading ! negates IsOnline, so an offline device gets the isInvisible class.
        rowContent.BindClass("isInvisible", new Binding("!IsOnline"), null);
        rowContent.BindClass("isError", new Binding("IsError"), null);
        rowContent.Bind(NavigliBox.BackgroundProperty, rowContent.GetResourceObservable("Gray0Brush"));
        rowContent.IsPaddingToOutlineFeatures = false;
        rowContent.OutlineFeatures = NavigliBoxOutlineFeature.LeftVoid;

        // The star row holds the device fields and takes the remaining height. The Auto row below
        // is sized by the error labels, so it collapses when none are visible.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions("*,Auto"),
            Margin = new Thickness(0, 8, 0, 8),
        };
        rowContent.Child = grid;
        // The first five columns track the widths of header borders so row cells line up under the
        // headers. The sixth, star-sized column, at least 36 wide, holds the error icon.
        grid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_IdentifyBorder"));
        grid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_Name2Border"));
        grid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_VendorType2Border"));
        grid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_Redundancy2Border"));
        grid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_MacAddress2Border"));
        grid.ColumnDefinitions.Add(new ColumnDefinition(1, GridUnitType.Star) { MinWidth = 36 });

        // Buttons
        var identifyButton = new NavigliButton();
        grid.Children.Add(identifyButton);
        identifyButton.Classes.Add("Level1");
        identifyButton.Classes.Add("IdentifyButton");
        // Spanning both rows keeps the button in column 0 vertically centered across the whole
        // row, whether or not error labels appear.
        Grid.SetRowSpan(identifyButton, 2);
        identifyButton.Bind(IsEnabledProperty, new Binding("CanIdentify"));
        identifyButton.Bind(Button.CommandProperty, BindToDialogElement("thisControl", "DataContext.IdentifyCommand"));
        identifyButton.Bind(Button.CommandParameterProperty, new Binding());
        identifyButton.Margin = new Thickness(19, 0, 0, 0);
        var identifyContent = new Panel();
        identifyButton.Content = identifyContent;
        identifyContent.Children.Add(new Svg(SvgBaseUri)
        {
            Width = 16,
            Height = 16,
            Path = "/Assets/Icons/location_searching.svg",
        });
        // The dot shares a Panel with the icon, so it is drawn over it and shows only while
        // IsIdentifying is true.
        var identifyingDot = new CircleItem();
        identifyContent.Children.Add(identifyingDot);
        identifyingDot.Classes.Add("Blinking");
        identifyingDot.Classes.Add("IdentifyingDot");
        identifyingDot.Bind(IsVisibleProperty, new Binding("IsIdentifying"));

        // Content
        var nameText = new TextBlock();
        grid.Children.Add(nameText);
        nameText.Name = "xe_TargetItemName";
        nameScope.Register("xe_TargetItemName", nameText);
        Grid.SetColumn(nameText, 1);
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        nameText.Classes.Add("ItemDeviceName");
        // The path reaches into the item's Device, so the VirtualDevice class is set only when
        // that device's IsVirtual is true.
        nameText.BindClass("VirtualDevice", new Binding("Device.IsVirtual"), null);
        nameText.VerticalAlignment = VerticalAlignment.Center;
        nameText.Margin = new Thickness(8, 0, 0, 0);

        var vendorTypePanel = new StackPanel();
        grid.Children.Add(vendorTypePanel);
        Grid.SetColumn(vendorTypePanel, 2);
        vendorTypePanel.VerticalAlignment = VerticalAlignment.Center;
        vendorTypePanel.Margin = new Thickness(8, 0, 0, 0);

        var vendorText = new TextBlock();
        vendorTypePanel.Children.Add(vendorText);
        vendorText.Bind(TextBlock.TextProperty, new Binding("Vendor"));
        vendorText.Classes.Add("ItemDeviceVendorType");
        vendorText.Name = "xe_TargetItemVendor";
        nameScope.Register("xe_TargetItemVendor", vendorText);

        var typeText = new TextBlock();
        vendorTypePanel.Children.Add(typeText);
        typeText.Bind(TextBlock.TextProperty, new Binding("Type"));
        typeText.Classes.Add("ItemDeviceVendorType");
        typeText.Name = "xe_TargetItemType";
        nameScope.Register("xe_TargetItemType", typeText);

        var redundancyText = new TextBlock();
        grid.Children.Add(redundancyText);
        Grid.SetColumn(redundancyText, 3);
        redundancyText.Classes.Add("Redundancy");
        // FindResource runs once per row build. The as cast leaves the converter null, instead of
        // throwing, if the resource is missing or is not an IValueConverter.
        redundancyText.Bind(TextBlock.TextProperty, new Binding("IsRedundant")
        {
            Converter = this.FindResource("YesNoConverter") as IValueConverter,
        });
        redundancyText.Margin = new Thickness(8, 0, 0, 0);
        redundancyText.VerticalAlignment = VerticalAlignment.Center;

        var macText = new TextBlock();
        grid.Children.Add(macText);
        Grid.SetColumn(macText, 4);
        macText.Bind(TextBlock.TextProperty, new Binding("MacAddress"));
        macText.Classes.Add("MacAddress");
        macText.Name = "xe_TargetItemMac";
        nameScope.Register("xe_TargetItemMac", macText);
        macText.Margin = new Thickness(8, 0, 0, 0);
        macText.VerticalAlignment = VerticalAlignment.Center;

        // Error icon
        var errorIcon = new Border();
        grid.Children.Add(errorIcon);
        Grid.SetColumn(errorIcon, 5);
        // The icon spans both rows and aligns right in the last column, so it stays at the row's
        // right edge whatever the label height.
        Grid.SetRowSpan(errorIcon, 2);
        errorIcon.Classes.Add("ErrorIcon");
        errorIcon.BindClass("isWarning", new Binding("IsWarning"), null);
        errorIcon.BindClass("isError", new Binding("IsError"), null);
        errorIcon.HorizontalAlignment = HorizontalAlignment.Right;
        errorIcon.VerticalAlignment = VerticalAlignment.Center;
        errorIcon.Margin = new Thickness(0, 0, 8, 0);
        errorIcon.Child = new TextBlock
        {
            Text = "!",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Foreground = Brushes.White,
            FontSize = 18,
        };

        // Error labels
        var errorPanel = new StackPanel();
        grid.Children.Add(errorPanel);
        // The labels sit in the bottom row across columns 1 to 4. They start under the name and
        // end under the MAC address, leaving the identify and icon columns free.
        Grid.SetRow(errorPanel, 1);
        Grid.SetColumn(errorPanel, 1);
        Grid.SetColumnSpan(errorPanel, 4);
        errorPanel.Margin = new Thickness(8, 6, 0, 0);

        var differentDeviceTypeText = new TextBlock();
        errorPanel.Children.Add(differentDeviceTypeText);
        differentDeviceTypeText.Classes.Add("ErrorText");
        differentDeviceTypeText.Classes.Add("DifferentDeviceTypeLabel");
        // Shown only when the item flags a device type mismatch; the text itself comes from the
        // styles matching its classes.
        differentDeviceTypeText.Bind(IsVisibleProperty, new Binding("IsDeviceTypeMismatch"));

        var differentNetworkModelText = new TextBlock();
        errorPanel.Children.Add(differentNetworkModelText);
        differentNetworkModelText.Classes.Add("ErrorText");
        differentNetworkModelText.Classes.Add("DifferentNetworkModelLabel");
        differentNetworkModelText.Bind(IsVisibleProperty, new Binding("IsRedundantModelMismatch"));

        var errorText = new TextBlock();
        errorPanel.Children.Add(errorText);
        errorText.Classes.Add("ErrorText");
        errorText.BindClass("ErrorLabel", new Binding("IsError"), null);
        errorText.BindClass("notControllable", new Binding("!IsControllable"), null);
        errorText.BindClass("offline", new Binding("!IsOnline"), null);
        // The message is visible when the device has an error (a present device holds no bound
        // talkers, so it never shows the unbound-talkers text). Offline and
        // not-controllable states alone do not show it, although they set classes on it.
        var errorVisibleBinding = new MultiBinding
        {
            Converter = BoolConverters.Or,
        };
        // With only IsError added, the Or converter yields exactly that one value.
        errorVisibleBinding.Bindings.Add(new Binding("IsError"));
        errorText.Bind(IsVisibleProperty, errorVisibleBinding);

        return mapItem;
    }

    /// <summary>
    /// ElementName is resolved in the dialog's name scope instead of the row template's scope,
    /// which is how row controls reach dialog elements. The weak reference lets the binding hold
    /// the scope without keeping it alive.
    /// </summary>
    private Binding BindToDialogElement(string elementName, string path) => new(path)
    {
        ElementName = elementName,
        NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this)),
    };

    /// <summary>
    /// When a header border is resized, its Bounds.Width changes. GridLengthConverter turns that
    /// value into this column's width, so every row's matching column follows the header.
    /// </summary>
    private ColumnDefinition CreateHeaderBoundColumn(string headerBorderName)
    {
        var column = new ColumnDefinition();
        var widthBinding = BindToDialogElement(headerBorderName, "Bounds.Width");
        widthBinding.Converter = this.FindResource("GridLengthConverter") as IValueConverter;
        column.Bind(ColumnDefinition.WidthProperty, widthBinding);
        return column;
    }

    #endregion
}
