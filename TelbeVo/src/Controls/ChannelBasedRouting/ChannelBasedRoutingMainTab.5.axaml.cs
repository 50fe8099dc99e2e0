/*
 * Builds pieces of the channel routing tab in code: theme-tracking brushes, bezier stream
 * connection lines and a device flyout whose context menu is wired to the tab's view model.
 * Bindings that need view model commands go through CreateViewModelBinding, which reads them from
 * this control's DataContext. Other bindings use the DataContext of the element they are set on.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Avalonia.Media;
using Avalonia.Xaml.Interactions.Custom;
using Avalonia.Controls.Shapes;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.ViewModels.ChannelBasedRouting;
using Microsoft.Msagl.Core.Layout;
using TelbeVo.ViewModels.Common.NavigliGraph;
using DynamicData.Binding;
using TelbeVo.ViewModels.Common;
using Model;
using static Model.ChannelBasedRouting.ChannelBasedRouting;
using Avalonia.Data.Converters;
using TelbeVo.ViewModels.Common.Pages;
using Avalonia.Interactivity;
using TelbeVo.Controls.Common.Dialogs;
using Model.Dialogs;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelBasedRoutingMainTab : UserControl
    {
        public ChannelBasedRoutingMainTab()
        {
        }

        private SolidColorBrush CreatePurple2Brush() => CreateResourceBrush("Purple2");

        private SolidColorBrush CreateGray5Brush() => CreateResourceBrush("Gray5");

        private SolidColorBrush CreatePurple1Brush() => CreateResourceBrush("Purple1");

        private SolidColorBrush CreateGray2Brush() => CreateResourceBrush("Gray2");

        /// <summary>
        /// The brush's color is bound to the resource rather than copied once, so it follows later
        /// changes to the resource, such as a theme switch.
        /// </summary>
        private SolidColorBrush CreateResourceBrush(string colorKey)
        {
            var brush = new SolidColorBrush();
            brush.Bind(SolidColorBrush.ColorProperty, this.GetResourceObservable(colorKey));
            return brush;
        }

        private ConnectionLine CreateStreamConnectionLine()
        {
            var line = new ConnectionLine();
            line.Classes.Add("StreamConnection");
            // Origin and Target are read from the line's own DataContext, not from the view model.
            line.Bind(ConnectionLine.OriginContextProperty, new Binding("Origin"));
            line.Bind(ConnectionLine.TargetContextProperty, new Binding("Target"));
            line.ShapeType = ConnectionLineShapeType.Bezier;
            line.DrawingDirection = ConnectionLineDrawingDirection.HorizontalFirst;
            return line;
        }

        private NavigliFlyout CreateDeviceFlyout()
        {
            var flyout = new NavigliFlyout();

            // Each time the flyout opens, DeviceFlyoutOpenedCommand on the view model runs.
            var openedTrigger = new EventTriggerBehavior { EventName = "Opened" };
            var openedAction = new InvokeCommandAction();
            openedAction.Bind(InvokeCommandAction.CommandProperty, CreateViewModelBinding("DeviceFlyoutOpenedCommand"));
            openedTrigger.Actions.Add(openedAction);
            Interaction.GetBehaviors(flyout).Add(openedTrigger);

            var contextMenu = new DeviceContextMenu();
            flyout.Content = contextMenu;
            contextMenu.Bind(DeviceContextMenu.IdentifyCommandProperty, CreateViewModelBinding("IdentifyCommand"));
            contextMenu.IsCopyConnectionsDisplayed = true;
            contextMenu.Bind(DeviceContextMenu.CopyConnectionsCommandProperty, CreateViewModelBinding("CopyConnectionsCommand"));
            contextMenu.IsPasteConnectionsDisplayed = true;
            contextMenu.Bind(DeviceContextMenu.IsPasteConnectionsEnabledProperty, CreateViewModelBinding("IsPasteConnectionsEnabled"));
            contextMenu.Bind(DeviceContextMenu.PasteConnectionsCommandProperty, CreateViewModelBinding("PasteConnectionsCommand"));
            // An empty binding passes the menu's own DataContext as the copy/paste parameter,
            // while other commands get SelectedDevice.
            contextMenu.Bind(DeviceContextMenu.CopyPasteConnectionsParameterProperty, new Binding());
            contextMenu.Bind(DeviceContextMenu.PasteConnectionsToolTipProperty, CreateViewModelBinding("PasteConnectionsToolTip"));
            contextMenu.Bind(DeviceContextMenu.CommandParameterProperty, CreateViewModelBinding("SelectedDevice"));

            // Identify is enabled only when the menu's item is not identifying and the view model
            // is not busy. The second path is passed whole with the prefix turned off, so the
            // negation leads the full path "!DataContext.IsBusy".
            var identifyEnabled = new MultiBinding { Converter = BoolConverters.And };
            identifyEnabled.Bindings.Add(new Binding("!IsIdentifying"));
            identifyEnabled.Bindings.Add(CreateViewModelBinding("!DataContext.IsBusy", false));
            contextMenu.Bind(DeviceContextMenu.IsIdentifyEnabledProperty, identifyEnabled);

            return flyout;
        }

        /// <summary>
        /// Sourcing from this control lets flyout content reach the tab's view model. For example,
        /// "IdentifyCommand" becomes the path "DataContext.IdentifyCommand" with this as the
        /// source.
        /// </summary>
        private Binding CreateViewModelBinding(string propertyName, bool prefixDataContext = true)
        {
            var path = prefixDataContext ? "DataContext." + propertyName : propertyName;
            return new Binding(path) { Source = this };
        }
    }
}
