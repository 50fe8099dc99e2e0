/*
 * Builds a routing view whose parameterized constructor fills xe_InputContainer with an
 * InputContainer that lists one source entry per input session. That container gets a callback
 * which maps the talker output, the output sessions and a given output to a routing node. Talker
 * stream items bind their state to their own data context. Their commands bind through the root
 * element's data context, and pseudo-class changes on an item invoke the routing command.
 */
using System.Windows.Input;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;

using ViewModels.DrawableInfo;
using ViewModels.LayoutElements.NavigliGraph.Frames;
using ViewModels.Persistence;

using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Controls.LayoutRenderer;
using TelbeVo.Controls.Persistence;
using TelbeVo.Controls.PortGroup;
using TelbeVo.Controls.PrioritySelection;
using TelbeVo.Models;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
    /// <summary>
    /// Set only by the parameterized constructor and left null when the parameterless one is used.
    /// </summary>
    private readonly DrawableRouting _drawableRouting;

    /// <summary>
    /// Only loads the markup, so no input container is added.
    /// </summary>
    public ChannelRouting()
    {
        InitializeComponent();
    }

    public ChannelRouting(DrawableRouting drawableRouting, IDrawableContainerMapper drawableContainerMapper, IDrawableNodeMapper drawableNodeMapper, IAssetHelper assetHelper, ICommand routingCommand)
    {
        _drawableRouting = drawableRouting;

        // Must run before xe_InputContainer is touched, because that field is assigned while the
        // markup loads.
        InitializeComponent();

        // Each input session becomes an enabled source element that is neither a sink nor part of
        // a path, and its data container feeds both Datagram and Helper.
        xe_InputContainer.Children.Add(new InputContainer(
            drawableRouting.InputSessions.Select(x => new ContainerElementModel
            {
                IsSourceAvailable = true,
                IsSink = false,
                IsPathPart = false,
                IsElementEnabled = true,
                Datagram = x.Connection.DataContainer,
                Helper = drawableContainerMapper.Map(x.Connection.DataContainer),
                AssociatedSession = x,
            }).ToList(),
            output =>
            {
                // Called once per output. A missing talker output passes a null container, and the
                // output sessions are read when MapRouting enumerates them.
                return drawableNodeMapper.MapRouting(drawableRouting.TalkerOutput?.Connection.DataContainer, drawableRouting.OutputSessions.Select(x => x.Connection.DataContainer), output);
            })
        {
            // The input elements are still listed without a talker output, but the whole container
            // is disabled.
            IsEnabled = drawableRouting.TalkerOutput is not null
        });
    }

    /// <summary>
    /// Builds the item shown for a single talker stream.
    /// Item state is bound to the item's data context, commands to the data context of the root element.
    /// </summary>
    private CollapsableTalkerStream CreateTalkerStream()
    {
        var talkerStream = new CollapsableTalkerStream();

        talkerStream.Bind(CollapsablePortContainer.IsExpandedProperty, new Binding("IsExpanded"));
        talkerStream.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
        talkerStream.Bind(CollapsablePortContainer.ToggleItemCommandProperty, CreateRootBinding("DataContext.ToggleItemCommand"));
        talkerStream.Bind(CollapsableTalkerStream.NavigateToListenerCommandProperty, CreateRootBinding("DataContext.NavigateToListenerCommand"));
        talkerStream.Bind(CollapsableTalkerStream.RemoveConnectionCommandProperty, CreateRootBinding("DataContext.RemoveConnectionCommand"));
        talkerStream.Bind(CollapsableTalkerStream.SupportsMappingsEditProperty, new Binding("SupportsMappingsEdit"));
        talkerStream.Bind(CollapsableTalkerStream.IsTalkerOfflineProperty, CreateRootBinding("!DataContext.TalkerOutput?.IsConnected"));
        // Looked up once when the item is built and set rather than bound, so later resource
        // changes do not reach it.
        talkerStream.SetValue(CollapsableTalkerStream.IndicatorTemplateProperty, this.FindResource("DragIndicatorTemplate"));
        talkerStream.Bind(CollapsableTalkerStream.CursorUpdateDelegateProperty, CreateRootBinding("DataContext.CursorUpdateDelegate"));
        talkerStream.Bind(CollapsableTalkerStream.DropCommandProperty, CreateRootBinding("DataContext.DropCommand"));

        var routingAction = new InvokeCommandAction();
        routingAction.Bind(InvokeCommandActionBase.CommandProperty, CreateRootBinding("DataContext.RoutingCommand"));
        // The converter turns the item's pseudo-classes into the command's parameter.
        routingAction.SetValue(InvokeCommandActionBase.InputConverterProperty, this.FindResource("PseudoClassesToRoutingCommandConverter"));

        // Every pseudo-class change on the item fires the routing command, so state styling and
        // routing stay in step.
        var pseudoClassesTrigger = new EventTriggerBehavior { EventName = "PseudoClassesChanged" };
        pseudoClassesTrigger.Actions.Add(routingAction);
        Interaction.GetBehaviors(talkerStream).Add(pseudoClassesTrigger);

        return talkerStream;
    }

    /// <summary>
    /// Resolves xe_RootElement in this control's name scope, held weakly so the binding does not
    /// keep that scope alive.
    /// </summary>
    private Binding CreateRootBinding(string path) => new(path)
    {
        ElementName = "xe_RootElement",
        NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this)),
    };
}
