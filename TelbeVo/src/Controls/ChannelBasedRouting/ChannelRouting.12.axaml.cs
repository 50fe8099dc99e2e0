/*
 * Builds the routing view's talker cluster items in code, wiring them to the same view model that
 * the rest of the view uses. Each binding to the view model goes through RootElementBinding and
 * then WithNameScope, which resolve "xe_RootElement" inside this control's name scope and read its
 * DataContext. A created item takes its enabled state from the device's busy and online flags.
 * Changes to its pseudo-classes invoke the view model's RoutingCommand.
 */
using TelbeVo.NavigliGraphBuilding;
using Avalonia;
using Avalonia.Controls;
using System;
using Avalonia.Interactivity;
using TelbeVo.Routing;
using Avalonia.Layout;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.ViewModels;
using TelbeVo.ViewModels.ChannelBasedRouting;
using Avalonia.Xaml.Interactivity;
using Avalonia.Xaml.Interactions.Custom;
using TelbeVo.Controls.Common;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TelbeVo.Converters;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelRouting : UserControl
    {
        public ChannelRouting()
        {
            InitializeComponent();
        }

        private static Binding RootElementBinding(string path)
        {
            // The element name only resolves once WithNameScope gives the binding a scope to
            // search, so callers wrap every result in it.
            return new Binding(path) { ElementName = "xe_RootElement" };
        }

        private Binding WithNameScope(Binding binding)
        {
            // A weak reference lets the binding find this control's scope without keeping that
            // scope alive.
            binding.NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this));
            return binding;
        }

        private TalkerClusterItem CreateTalkerClusterItem()
        {
            var talkerClusterItem = new TalkerClusterItem();

            // Having no ElementName, this path resolves against the item's own DataContext rather
            // than the root's.
            talkerClusterItem.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
            talkerClusterItem.Bind(TalkerClusterItem.NavigateToListenerCommandProperty, WithNameScope(RootElementBinding("DataContext.NavigateToListenerCommand")));
            // The "!" prefix negates the value, so the item is marked offline when the device is
            // not online.
            talkerClusterItem.Bind(TalkerClusterItem.IsTalkerOfflineProperty, WithNameScope(RootElementBinding("!DataContext.Device.IsOnline")));
            talkerClusterItem.Bind(TalkerClusterItem.ChangeClusterNameCommandProperty, WithNameScope(RootElementBinding("DataContext.ChangeClusterNameCommand")));
            talkerClusterItem.SetValue(TalkerClusterItem.IndicatorTemplateProperty, this.FindResource("DragIndicatorTemplate"));

            // This is true only when both inputs are true. For example, busy false and online true
            // enables the item, while either one failing disables it.
            var isEnabledBinding = new MultiBinding
            {
                Converter = BoolConverters.And
            };
            isEnabledBinding.Bindings.Add(WithNameScope(RootElementBinding("!DataContext.Device.IsBusy")));
            isEnabledBinding.Bindings.Add(WithNameScope(RootElementBinding("DataContext.Device.IsOnline")));
            talkerClusterItem.Bind(InputElement.IsEnabledProperty, isEnabledBinding);

            var pseudoClassesTrigger = new EventTriggerBehavior
            {
                EventName = "PseudoClassesChanged"
            };
            var routingAction = new InvokeCommandAction();
            routingAction.Bind(InvokeCommandAction.CommandProperty, WithNameScope(RootElementBinding("DataContext.RoutingCommand")));
            // The event input passes through this resource converter before it reaches
            // RoutingCommand.
            routingAction.InputConverter = this.FindResource("PseudoClassesToRoutingCommandConverter") as IValueConverter;
            pseudoClassesTrigger.Actions.Add(routingAction);
            // Once the trigger is attached, every pseudo-class change on the item fires the
            // command.
            Interaction.GetBehaviors(talkerClusterItem).Add(pseudoClassesTrigger);

            return talkerClusterItem;
        }

        private static IsGreaterThanZeroConverter CreateIsGreaterThanZeroConverter()
        {
            // Each call returns a new converter instance.
            return new IsGreaterThanZeroConverter();
        }
    }
}
