/*
 * Builds each item control of the channel routing list in code as a CollapsableListenerCluster.
 * Per-item state binds to the item's own data context, while commands and settings bind through
 * the named root element to this view's data context. A behavior passes the cluster's pseudo-class
 * changes, through a converter resource, to the routing command.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Controls.Common.NavigliGraph.ChannelRouting;
using TelbeVo.Controls.ChannelBasedRouting;
using TelbeVo.Controls.Common;
using ViewModels;
using Model;
using Model.Messages;
using System;

namespace TelbeVo.Controls.ChannelBasedRouting;

// -- view for the nodes -- its justa  ListBox (see ChannelRouting.axaml), with an ItemTemplate set for the items (CollapsableListenerCluster.axaml)
public partial class ChannelRouting: UserControl
{
    // one item of the list: bound to its own item and to the data context of the root element
    private CollapsableListenerCluster CreateListenerCluster()
    {
        var cluster = new CollapsableListenerCluster();

        // These two bindings have no ElementName, so they resolve against the cluster's own
        // DataContext, the list item.
        cluster.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
        cluster.Bind(CollapsablePortContainer.IsExpandedProperty, new Binding("IsExpanded"));
        cluster.Bind(CollapsableListenerCluster.RemoveConnectionCommandProperty, RootBinding("DataContext.RemoveConnectionCommand"));
        cluster.Bind(CollapsableListenerCluster.NavigateToTalkerCommandProperty, RootBinding("DataContext.NavigateToTalkerCommand"));
        cluster.Bind(CollapsablePortContainer.ToggleItemCommandProperty, RootBinding("DataContext.ToggleItemCommand"));
        // The leading "!" negates the bound value, so status is displayed while
        // HideConnectionStatus is false.
        cluster.Bind(CollapsableListenerCluster.DisplayConnectionStatusProperty, RootBinding("!DataContext.HideConnectionStatus"));
        cluster.Bind(CollapsableListenerCluster.CursorUpdateDelegateProperty, RootBinding("DataContext.CursorUpdateDelegate"));
        cluster.Bind(CollapsableListenerCluster.DropCommandProperty, RootBinding("DataContext.DropCommand"));

        var pseudoClassesTrigger = new EventTriggerBehavior { EventName = "PseudoClassesChanged" };
        var routingAction = new InvokeCommandAction();
        routingAction.Bind(InvokeCommandAction.CommandProperty, RootBinding("DataContext.RoutingCommand"));
        // The cast with "as" gives null when the resource is missing or is not an IValueConverter.
        routingAction.InputConverter = this.FindResource("PseudoClassesToRoutingCommandConverter") as IValueConverter;
        pseudoClassesTrigger.Actions.Add(routingAction);
        // The trigger is added to this cluster's behaviors, so it fires on this cluster's
        // PseudoClassesChanged event.
        Interaction.GetBehaviors(cluster).Add(pseudoClassesTrigger);

        return cluster;
    }

    /// <summary>
    /// The cluster is created in code rather than in markup, so this control's name scope is passed
    /// explicitly; the binding can then find "xe_RootElement" by name.
    /// </summary>
    private Binding RootBinding(string path) => new Binding(path)
    {
        ElementName = "xe_RootElement",
        NameScope = new WeakReference<INameScope?>(Avalonia.Controls.NameScope.GetNameScope(this))
    };
}
