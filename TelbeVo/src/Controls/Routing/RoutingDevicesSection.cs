/*
 * Builds the device-name column of a routing device table in code. A column template's content
 * factory creates a star-width column with an 80-pixel minimum, sorted and filtered on Name, whose
 * filter is bound two-way to NameFilter and whose cells come from the NameCellTemplate resource. A
 * separate static builder lays out a name cell: status dots followed by the device name text.
 * ViewModel is kept in an Avalonia property.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using System;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Utils;
using ViewModels;
using Avalonia;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using TelbeVo.XamlUtils;
using Newtonsoft.Json;
using ViewModels.Routing;
using Avalonia.Input;
using Avalonia.Threading;
using Model;
using TelbeVo.Properties;

namespace TelbeVo.Controls.Routing
{
    public partial class RoutingDevicesSection : UserControl
    {
        /// <summary>
        /// Backed by ViewModelProperty rather than a field, so it takes part in Avalonia binding
        /// and styling.
        /// </summary>
        public IRoutingDevicesSectionViewModel ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private DataTableColumnTemplate CreateNameColumnTemplate()
        {
            var template = new DataTableColumnTemplate();
            // The content is a factory: the service provider argument is ignored and each call
            // builds a new column.
            template.Content = (Func<IServiceProvider, object>)(_ => CreateNameColumn());
            return template;
        }

        private DataTableColumn CreateNameColumn()
        {
            var column = new DataTableColumn();
            column.Title = TelbeVo.Properties.Resources.Routing_DeviceListHeader_Name;
            column.Width = new GridLength(1d, GridUnitType.Star);
            column.MinWidth = 80d;
            // Looked up from this control's resource scope when the column is created.
            column.SetValue(DataTableColumn.CellTemplateProperty, this.FindResource("NameCellTemplate"));
            // Two-way, so filter text entered for the column is written back to NameFilter on the
            // data context.
            column.Bind(DataTableColumn.FilterProperty, new Binding("NameFilter") { Mode = BindingMode.TwoWay });
            column.SortingMemberPath = "Name";
            column.FilteringMemberPath = "Name";
            return column;
        }

        private static Control CreateNameCell()
        {
            var grid = new Grid();
            // Both dots stay in column 0 and so overlap, while the name fills the remaining width.
            grid.ColumnDefinitions = new ColumnDefinitions("Auto,*");
            grid.Margin = new Thickness(12d, 0d, 12d, 0d);

            var lockedDot = new CircleItem();
            grid.Children.Add(lockedDot);
            lockedDot.Classes.Add("lockedDot");
            lockedDot.Bind(IsVisibleProperty, new Binding("IsLocked"));
            // The -1 top margin lifts the dot one pixel.
            lockedDot.Margin = new Thickness(0d, -1d, 4d, 0d);

            var identifyingDot = new CircleItem();
            grid.Children.Add(identifyingDot);
            identifyingDot.Classes.Add("Blinking");
            identifyingDot.Classes.Add("IdentifyingDot");
            identifyingDot.Bind(IsVisibleProperty, new Binding("IsIdentifying"));
            identifyingDot.Margin = new Thickness(0d, -1d, 4d, 0d);

            var deviceName = new TextBlock();
            grid.Children.Add(deviceName);
            deviceName.Name = "TextBlock_DeviceName";
            Grid.SetColumn(deviceName, 1);
            deviceName.Bind(TextBlock.TextProperty, new Binding("Name"));
            deviceName.VerticalAlignment = VerticalAlignment.Center;
            deviceName.Classes.Add("NameCell");
            deviceName.BindClass("VirtualDevice", new Binding("IsVirtual"), null);
            // The "!" negation applies notControllable when IsControllable is false.
            deviceName.BindClass("notControllable", new Binding("!IsControllable"), null);

            return grid;
        }
    }
}
