/*
 * Builds parts of a channel routing diagram in code: list items for listener streams and the
 * content shown while dragging. Each item takes its hover state from its own data context.
 * Pseudo-class changes on the item go through a resource-keyed converter to the routing command of
 * the element named xe_RootElement. The drag indicator reads a drag count and drop validity from
 * this control's ViewModel property.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Logging;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactions.Custom;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Converters;
using TelbeVo.DragAndDrop;
using TelbeVo.ViewModels.ChannelBasedRouting;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
  public static readonly StyledProperty<ChannelRoutingDiagramViewModel> ViewModelProperty =
    AvaloniaProperty.Register<ChannelRouting, ChannelRoutingDiagramViewModel>(
      nameof(ViewModel));

  public ChannelRoutingDiagramViewModel ViewModel
  {
    get => GetValue(ViewModelProperty);
    set => SetValue(ViewModelProperty, value);
  }

  private static object CreateRoutingCommandConverter()
  {
    return new PseudoClassesChangedEventArgsToRoutingCommandArgsConverter();
  }

  private Control CreateListenerStreamItem()
  {
    var item = new ListenerStreamItem();
    item.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
    item.SetValue(ListenerStreamItem.IndicatorTemplateProperty, this.FindResource("DragIndicatorTemplate"));

    var trigger = new EventTriggerBehavior { EventName = "PseudoClassesChanged" };
    var invokeCommand = new InvokeCommandAction();
    // ElementName makes the command come from the root element's data context, not from the item's
    // own data context.
    invokeCommand.Bind(InvokeCommandAction.CommandProperty,
      new Binding("DataContext.RoutingCommand") { ElementName = "xe_RootElement" });
    invokeCommand.SetValue(InvokeCommandAction.InputConverterProperty,
      this.FindResource("PseudoClassesToRoutingCommandConverter"));
    trigger.Actions.Add(invokeCommand);
    Interaction.GetBehaviors(item).Add(trigger);

    return item;
  }

  private Control CreateDragIndicatorContent()
  {
    var indicator = new TelbeVo.Controls.Common.NavigliDragDrop.DragIndicator();
    // The negative margin moves the count badge up and to the left of the outer indicator.
    var countIndicator = new DragIndicator { Margin = new Thickness(-20, -55, 0, 0) };
    indicator.Children.Add(countIndicator);
    countIndicator.Bind(DragIndicator.CountProperty,
      new Binding("ViewModel.DragCount") { Source = this });
    countIndicator.Bind(DragIndicator.IsInvalidProperty,
      new Binding("!ViewModel.IsDropValid") { Source = this });
    return indicator;
  }
}
