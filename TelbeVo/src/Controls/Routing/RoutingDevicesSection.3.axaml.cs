/*
 * Builds in code the parts of a routing device list: an option row for missing devices, a vendor
 * and type information panel, a context-menu flyout, and wrappers that turn such builders into
 * data and column templates. The builders only set up bindings relative to the DataContext, so
 * each created control shows whichever device it is templated for. The flyout mixes item-relative
 * bindings with bindings whose Source is this control, so it can read the section's ViewModel
 * while acting on one device.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.XamlUtils;
using Model;
using System;
using ViewModels.CommonObservables;

namespace TelbeVo.Controls.Routing
{
    public partial class RoutingDevicesSection : UserControl
    {
        void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Returns a horizontal row with an orange dot and the item's Name.
        /// </summary>
        private static Control BuildMissingDeviceOption()
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            panel.Classes.Add("SelectionGroupOption");
            // The HasMissingDevices class follows the bound flag, so styles can change the row
            // while it is true.
            panel.BindClass("HasMissingDevices", new Binding("HasMissingDevices"), null);

            var dot = new CircleItem
            {
                Margin = new Thickness(0, 0, 10, 0)
            };
            dot.Classes.Add("orangeDot");
            panel.Children.Add(dot);

            var text = new TextBlock();
            panel.Children.Add(text);
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            // The markup extension is called directly with no service provider, and trimming is
            // set only if it yields a TextTrimming.
            if (new PrefixTextTrimmingExtension().ProvideValue(null!) is TextTrimming trimming)
            {
                text.TextTrimming = trimming;
            }

            return panel;
        }

        /// <summary>
        /// Stacks the vendor and device type, centred with 12 units of side margin.
        /// </summary>
        private static Control BuildDeviceInformation()
        {
            var panel = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(12, 0, 12, 0)
            };

            var vendor = new TextBlock
            {
                Name = "TextBlock_DeviceVendor"
            };
            panel.Children.Add(vendor);
            vendor.Bind(TextBlock.TextProperty, new Binding("Vendor"));
            vendor.Classes.Add("InformationCell");
            // The leading "!" negates the value, so notControllable is applied while
            // IsControllable is false.
            vendor.BindClass("notControllable", new Binding("!IsControllable"), null);

            var type = new TextBlock
            {
                Name = "TextBlock_DeviceType"
            };
            panel.Children.Add(type);
            type.Bind(TextBlock.TextProperty, new Binding("DeviceType"));
            type.Classes.Add("InformationCell");
            type.BindClass("notControllable", new Binding("!IsControllable"), null);

            return panel;
        }

        private static IDataTemplate CreateDeviceTemplate(Func<Control> buildContent)
        {
            // The device and scope arguments are unused; the built control's bindings get their
            // values from the DataContext that the template host assigns.
            return new FuncDataTemplate<ObservableDevice>((device, scope) => buildContent());
        }

        private NavigliFlyout CreateDeviceFlyout()
        {
            var flyout = new NavigliFlyout();
            // The flyout may open only while the session is connected.
            flyout.Bind(NavigliFlyout.CanOpenProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("ViewModel.Session.IsConnected") { Source = this }
                }
            });

            var contextMenu = new DeviceContextMenu();
            flyout.Content = contextMenu;
            contextMenu.Bind(DeviceContextMenu.IdentifyCommandProperty, new Binding("ViewModel.IdentifyDeviceCommand") { Source = this });
            // A Binding with no path passes the current DataContext, the device, as the command
            // parameter.
            contextMenu.Bind(DeviceContextMenu.CommandParameterProperty, new Binding());
            // Identify is enabled only when this device is not already identifying and the session
            // is not busy.
            contextMenu.Bind(DeviceContextMenu.IsIdentifyEnabledProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("!IsIdentifying"),
                    new Binding("!ViewModel.Session.IsBusy") { Source = this }
                }
            });

            return flyout;
        }

        /// <summary>
        /// Wraps a factory that builds a column from a service provider as a table column template.
        /// </summary>
        private static DataTableColumnTemplate CreateColumnTemplate(Func<IServiceProvider, object> buildColumn)
        {
            return new DataTableColumnTemplate
            {
                Content = buildColumn
            };
        }
    }
}
