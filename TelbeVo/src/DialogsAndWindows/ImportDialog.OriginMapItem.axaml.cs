/*
 * Builds in code the visual tree for one row of the import dialog's origin list. The row is a
 * draggable map item with a port icon, an outlined box, a two-row grid of device details, an error
 * icon and a panel of error texts. Every element binds to the row's data context with relative
 * paths, so the row's texts, classes and visibility follow properties such as Name, IsError,
 * IsWarning and IsDragged. The four data columns take their widths from header elements that are
 * found through the dialog's own name scope, so the dialog must hold those names when the bindings
 * resolve.
 */
using System;
using System.Runtime.CompilerServices;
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
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Rendering;
using Avalonia.Threading;
using Microsoft.Win32;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Import;
using TelbeVo.Properties;
using NavigliDragDrop = TelbeVo.Controls.Common.NavigliDragDrop;
using NLog;

namespace TelbeVo.DialogsAndWindows;

using Svg = TelbeVo.Controls.Common.Svg;

public partial class ImportDialog : DragableWindow
{
    /// <summary>
    /// Each call builds a fresh tree with its own name scope, so it can run once per row. The
    /// returned item shows no data until a data context reaches it, because no binding here has a
    /// source of its own.
    /// </summary>
    private object BuildOriginMapItem(IServiceProvider serviceProvider)
    {
        // The row gets its own name scope so the element names registered below stay unique per
        // row; its header-bound columns resolve the header elements in the dialog's scope.
        var nameScope = new NameScope();

        var originMapItem = new NavigliOriginMapItem();
        NameScope.SetNameScope(originMapItem, nameScope);
        originMapItem.Classes.Add("CommonMapItem");
        originMapItem.Classes.Add("OriginMapItem");
        // The isDragged class is also bound on the row content below, so styles can react to
        // dragging at either level.
        originMapItem.BindClass("isDragged", new Binding("IsDragged"), null);
        originMapItem.IsPortVisible = true;

        var port = new Border();
        // The Border becomes the item's port; the shared Port class and the origin-specific
        // OriginPort class are there for styling.
        originMapItem.Port = port;
        port.Classes.Add("Port");
        port.Classes.Add("OriginPort");

        var portIcon = new Svg(serviceProvider);
        port.Child = portIcon;
        portIcon.Width = 9d;
        portIcon.Height = 9d;
        // Using a resource observable rather than a one-time lookup makes the icon colour follow
        // later changes to the Purple4Brush resource.
        portIcon.Bind(TemplatedControl.ForegroundProperty, portIcon.GetResourceObservable("Purple4Brush"));

        var dragEmitter = new NavigliDragDrop.DragEmitter();
        originMapItem.Content = dragEmitter;
        // A binding with no path passes the whole data context as the drag payload, so a drop
        // receives the row's item itself.
        dragEmitter.Bind(NavigliDragDrop.DragEmitter.DragDataProperty, new Binding());
        // The template ignores its data and builds a new indicator each time it is used, reusing
        // the same service provider.
        dragEmitter.IndicatorTemplate = new FuncDataTemplate<object>((_, _) => BuildOriginDragIndicator(serviceProvider));

        var rowContent = new NavigliBox();
        dragEmitter.Children.Add(rowContent);
        rowContent.Name = "xe_RowContent";
        nameScope.Register("xe_RowContent", rowContent);
        rowContent.Classes.Add("ItemBox");
        rowContent.BindClass("isWarning", new Binding("IsWarning"), null);
        rowContent.BindClass("isError", new Binding("IsError"), null);
        rowContent.BindClass("isDragged", new Binding("IsDragged"), null);
        rowContent.OutlineFeatures = NavigliBoxOutlineFeature.RightTooth;

        var originItemGrid = new Grid();
        rowContent.Child = originItemGrid;
        originItemGrid.Name = "xe_OriginItemGrid";
        nameScope.Register("xe_OriginItemGrid", originItemGrid);
        // Row 0 takes the remaining height for the device details. Row 1 is sized to its content,
        // which is the error panel.
        originItemGrid.RowDefinitions = new RowDefinitions
        {
            new RowDefinition(new GridLength(1d, GridUnitType.Star)),
            new RowDefinition(new GridLength(0d, GridUnitType.Auto))
        };
        originItemGrid.Margin = new Thickness(0d, 8d, 0d, 8d);

        // Each data column takes its width from the rendered width of a header element in the
        // dialog, so rows line up with the dialog's header even when the header is resized. The
        // width in pixels goes through the GridLengthConverter, since the width property expects a
        // grid length, not a number.
        ColumnDefinition CreateHeaderBoundColumn(string headerName)
        {
            var column = new ColumnDefinition();
            // The ElementName is looked up in the dialog's scope (this), not in the row's scope,
            // because the headers are registered in the dialog. For example, a name header that
            // renders 180 pixels wide makes column 0 exactly 180 pixels wide.
            column.Bind(ColumnDefinition.WidthProperty, new Binding("Bounds.Width")
            {
                ElementName = headerName,
                NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this)),
                Converter = (IValueConverter?)Application.Current?.FindResource("GridLengthConverter")
            });
            return column;
        }

        originItemGrid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_NameHeaderBorder"));
        originItemGrid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_VendorTypeBorder"));
        originItemGrid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_RedundancyBorder"));
        originItemGrid.ColumnDefinitions.Add(CreateHeaderBoundColumn("xe_MacAddressBorder"));
        // The fifth column is a fixed 36 pixels for the error icon and has no matching header.
        originItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36d, GridUnitType.Pixel) });

        var originItemName = new TextBlock();
        // No column is set, so the name falls into column 0.
        originItemGrid.Children.Add(originItemName);
        originItemName.Name = "xe_OriginItemName";
        nameScope.Register("xe_OriginItemName", originItemName);
        originItemName.Bind(TextBlock.TextProperty, new Binding("Name"));
        originItemName.Classes.Add("ItemDeviceName");
        originItemName.Margin = new Thickness(12d, 0d, 0d, 0d);
        originItemName.VerticalAlignment = VerticalAlignment.Center;

        // Vendor and type are stacked in column 1 so that they share a single header-bound width.
        var vendorTypePanel = new StackPanel();
        originItemGrid.Children.Add(vendorTypePanel);
        Grid.SetColumn(vendorTypePanel, 1);
        vendorTypePanel.VerticalAlignment = VerticalAlignment.Center;
        vendorTypePanel.Margin = new Thickness(8d, 0d, 0d, 0d);

        var originItemVendor = new TextBlock();
        vendorTypePanel.Children.Add(originItemVendor);
        originItemVendor.Bind(TextBlock.TextProperty, new Binding("Vendor"));
        originItemVendor.Classes.Add("ItemDeviceVendorType");
        originItemVendor.Name = "xe_OriginItemVendor";
        nameScope.Register("xe_OriginItemVendor", originItemVendor);

        var originItemType = new TextBlock();
        vendorTypePanel.Children.Add(originItemType);
        originItemType.Bind(TextBlock.TextProperty, new Binding("Type"));
        originItemType.Classes.Add("ItemDeviceVendorType");
        originItemType.Name = "xe_OriginItemType";
        nameScope.Register("xe_OriginItemType", originItemType);

        var redundancy = new TextBlock();
        originItemGrid.Children.Add(redundancy);
        Grid.SetColumn(redundancy, 2);
        redundancy.Classes.Add("Redundancy");
        // The boolean IsRedundant is turned into display text by the YesNoConverter from the
        // application resources.
        redundancy.Bind(TextBlock.TextProperty, new Binding("IsRedundant")
        {
            Converter = (IValueConverter?)Application.Current?.FindResource("YesNoConverter")
        });
        redundancy.Margin = new Thickness(8d, 0d, 0d, 0d);
        redundancy.VerticalAlignment = VerticalAlignment.Center;

        var originItemMac = new TextBlock();
        originItemGrid.Children.Add(originItemMac);
        Grid.SetColumn(originItemMac, 3);
        originItemMac.Bind(TextBlock.TextProperty, new Binding("MacAddress"));
        originItemMac.Classes.Add("MacAddress");
        originItemMac.Name = "xe_OriginItemMac";
        nameScope.Register("xe_OriginItemMac", originItemMac);
        originItemMac.Margin = new Thickness(8d, 0d, 0d, 0d);
        originItemMac.VerticalAlignment = VerticalAlignment.Center;

        var errorIcon = new Border();
        originItemGrid.Children.Add(errorIcon);
        Grid.SetColumn(errorIcon, 4);
        // Spanning both rows keeps the icon centred against the details and the error texts
        // together.
        Grid.SetRowSpan(errorIcon, 2);
        errorIcon.Margin = new Thickness(0d, 0d, 8d, 0d);
        errorIcon.Classes.Add("ErrorIcon");
        errorIcon.BindClass("isWarning", new Binding("IsWarning"), null);
        errorIcon.BindClass("isError", new Binding("IsError"), null);
        errorIcon.VerticalAlignment = VerticalAlignment.Center;
        // The glyph is fixed; only the border's isWarning and isError classes vary with the data.
        errorIcon.Child = new TextBlock
        {
            Text = "!",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Foreground = Brushes.White,
            FontSize = 18d
        };

        var errorPanel = new StackPanel();
        originItemGrid.Children.Add(errorPanel);
        Grid.SetRow(errorPanel, 1);
        // Spanning only the four data columns keeps the error texts clear of the icon column.
        Grid.SetColumnSpan(errorPanel, 4);
        errorPanel.Margin = new Thickness(12d, 6d, 8d, 0d);

        var differentDeviceTypeLabel = new TextBlock();
        errorPanel.Children.Add(differentDeviceTypeLabel);
        differentDeviceTypeLabel.Classes.Add("ErrorText");
        differentDeviceTypeLabel.Classes.Add("DifferentDeviceTypeLabel");
        // This method sets no text on these labels; each one is told apart only by its classes.
        // Each label shows only while its own mismatch flag is true.
        differentDeviceTypeLabel.Bind(Visual.IsVisibleProperty, new Binding("IsDeviceTypeMismatch"));

        var differentNetworkModelLabel = new TextBlock();
        errorPanel.Children.Add(differentNetworkModelLabel);
        differentNetworkModelLabel.Classes.Add("ErrorText");
        differentNetworkModelLabel.Classes.Add("DifferentNetworkModelLabel");
        differentNetworkModelLabel.Bind(Visual.IsVisibleProperty, new Binding("IsRedundantModelMismatch"));

        var errorLabel = new TextBlock();
        errorPanel.Children.Add(errorLabel);
        errorLabel.Classes.Add("ErrorText");
        errorLabel.BindClass("ErrorLabel", new Binding("IsError"), null);
        errorLabel.BindClass("UnboundTalkersLabel", new Binding("HasUnboundTalkersIds"), null);
        // The "!" prefix negates the bound boolean, so notControllable applies while
        // IsControllable is false and offline applies while IsTargetOnline is false.
        errorLabel.BindClass("notControllable", new Binding("!IsControllable"), null);
        errorLabel.BindClass("offline", new Binding("!IsTargetOnline"), null);
        // The label is visible when either HasUnboundTalkersIds or IsError is true. With false and
        // true it shows. With both false it stays hidden, even if the notControllable or offline
        // classes are set.
        var errorLabelVisibility = new MultiBinding
        {
            Converter = BoolConverters.Or
        };
        errorLabelVisibility.Bindings.Add(new Binding("HasUnboundTalkersIds"));
        errorLabelVisibility.Bindings.Add(new Binding("IsError"));
        errorLabel.Bind(Visual.IsVisibleProperty, errorLabelVisibility);

        // The caller receives the root item; every named element stays reachable only through the
        // row's own name scope.
        return originMapItem;
    }
}
