/*
 * Builds a flyout holding a device context menu, where the identify command comes from the tab's
 * own view model and the parameter and enabled state come from the device item the menu inherits
 * as its DataContext.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using Binding = Avalonia.Data.Binding;
using UserControl = Avalonia.Controls.UserControl;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelBasedRoutingMainTab : UserControl
    {
        private static readonly FuncTemplate<Panel?> ItemsPanelTemplate =
            new FuncTemplate<Panel?>(() => new StackPanel());

        private static readonly MathHalfConverter HalfConverter = new MathHalfConverter();

        private static readonly SortingDirectionToArrowPathConverter SortingArrowConverter =
            new SortingDirectionToArrowPathConverter();

        private NavigliFlyout CreateDeviceFlyout()
        {
            DeviceContextMenu menu = new DeviceContextMenu();

            // ElementName "thisControl" reaches the named tab, so the command resolves against the
            // tab's view model rather than the device item.
            menu.Bind(DeviceContextMenu.IdentifyCommandProperty,
                new Binding("DataContext.IdentifyCommand") { ElementName = "thisControl" });

            // An empty Binding passes the current DataContext, the device item itself, as the
            // command parameter.
            menu.Bind(DeviceContextMenu.CommandParameterProperty, new Binding());

            // BoolConverters.And enables identify only when all three inputs are true: device
            // online, not already identifying, tab not busy.
            MultiBinding identifyEnabled = new MultiBinding
            {
                Converter = BoolConverters.And
            };
            identifyEnabled.Bindings.Add(new Binding("IsOnline"));
            identifyEnabled.Bindings.Add(new Binding("!IsIdentifying"));
            identifyEnabled.Bindings.Add(new Binding("!DataContext.IsBusy") { ElementName = "thisControl" });
            menu.Bind(DeviceContextMenu.IsIdentifyEnabledProperty, identifyEnabled);

            NavigliFlyout flyout = new NavigliFlyout
            {
                Content = menu
            };
            return flyout;
        }
    }
}
