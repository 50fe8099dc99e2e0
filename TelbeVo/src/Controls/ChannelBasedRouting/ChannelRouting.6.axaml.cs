/*
 * Builds, in code, the parts of a channel routing view: a collapsible talker cluster and a styled
 * connection line. The cluster binds its expansion and hover state to its own item, but its
 * commands and offline flag to the DataContext of the element named by RootElementName.
 * Pseudo-class changes on the cluster are passed through a converter to a routing command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Converters;
using TelbeVo.Converters.Services;
using TelbeVo.Controls.Common.NavigliGraph;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
    /// <summary>
    /// Lets bindings reach the root element's DataContext instead of the per-item one, so it has to
    /// match the element name used in the markup.
    /// </summary>
    private const string RootElementName = "xe_RootElement";

    public ChannelRouting()
    {
        // Loads the markup, which must happen before the builders call FindResource so that the
        // resources can be resolved.
        this.InitializeComponent();
    }

    private CollapsableTalkerCluster BuildTalkerCluster()
    {
        var cluster = new CollapsableTalkerCluster();
        cluster.Bind(CollapsablePortContainer.IsExpandedProperty, new Binding("IsExpanded"));
        cluster.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
        cluster.Bind(CollapsablePortContainer.ToggleItemCommandProperty,
            new Binding("DataContext.ToggleItemCommand") { ElementName = RootElementName });
        cluster.Bind(CollapsableTalkerCluster.NavigateToListenerCommandProperty,
            new Binding("DataContext.NavigateToListenerCommand") { ElementName = RootElementName });
        cluster.Bind(CollapsableTalkerCluster.IsTalkerOfflineProperty,
            new Binding("!DataContext.SelectedEntity.IsOnline") { ElementName = RootElementName });
        cluster.SetValue(CollapsableTalkerCluster.IndicatorTemplateProperty, this.FindResource("DragIndicatorTemplate"));

        // On each PseudoClassesChanged event, the converter turns the event arguments into the
        // parameter passed to RoutingCommand.
        var trigger = new EventTriggerBehavior { EventName = "PseudoClassesChanged" };
        var action = new InvokeCommandAction
        {
            InputConverter = this.FindResource("PseudoClassesToRoutingCommandConverter") as IValueConverter
        };
        action.Bind(InvokeCommandAction.CommandProperty,
            new Binding("DataContext.RoutingCommand") { ElementName = RootElementName });
        trigger.Actions.Add(action);
        // The trigger only becomes active once it is added to the cluster's behavior collection.
        Interaction.GetBehaviors(cluster).Add(trigger);

        return cluster;
    }

    private static IsEqualEnumConverter CreateNegatedEnumConverter()
    {
        return new IsEqualEnumConverter { Negate = true };
    }

    private static ConnectionLine BuildChannelConnection()
    {
        var line = new ConnectionLine();
        line.Classes.Add("ChannelConnection");
        // BindClass adds or removes the class as the bound value changes, so styles can target
        // shared or highlighted lines.
        line.BindClass("isShared", new Binding("IsShared"), null);
        line.BindClass("isHighlighted", new Binding("IsHighlighted"), null);
        line.Bind(ConnectionLine.OriginContextProperty, new Binding("OriginContext"));
        line.Bind(ConnectionLine.TargetContextProperty, new Binding("TargetContext"));
        return line;
    }
}
