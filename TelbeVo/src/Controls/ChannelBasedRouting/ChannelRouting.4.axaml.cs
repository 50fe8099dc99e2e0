/*
 * Builds a TalkerStreamItem control in code for the channel routing view. Item-level values bind
 * to the item's own data context, while commands and talker state bind through the element named
 * xe_RootElement to the root view model. An event trigger forwards the item's pseudo-class
 * changes, passed through a converter resource, to a root command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TelbeVo.Controls.Common.NavigliGraph;
using System;
using ViewModels.ChannelBasedRouting;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
	public ChannelRouting()
	{
		InitializeComponent();
	}

	private Binding CreateRootBinding(string path, bool negate = false)
	{
		// The "!" prefix makes the binding negate its value, so IsTalkerOffline is true when
		// SelectedTalker.IsOnline is false. This control's name scope is supplied so that
		// ElementName can be resolved for items created in code.
		return new Binding((negate ? "!" : "") + "DataContext." + path)
		{
			ElementName = "xe_RootElement",
			NameScope = new WeakReference<INameScope>(Avalonia.Controls.NameScope.GetNameScope(this))
		};
	}

	private TalkerStreamItem CreateTalkerStreamItem()
	{
		var item = new TalkerStreamItem();
		// The Begin/EndInit pairs keep each object in initialization until its bindings and
		// actions are in place.
		item.BeginInit();

		item.Bind(PortContainer.IsConnectedToHoveredProperty, new Binding("IsConnectedToHovered"));
		item.Bind(TalkerStreamItem.RemoveConnectionCommandProperty, CreateRootBinding("RemoveConnectionCommand"));
		// The stream is a MultitalkerCollapsableStream when mappings can be edited.
		item.Bind(TalkerStreamItem.SupportsMappingsEditProperty, new Binding("Stream.SupportsMappingsEdit"));
		item.Bind(TalkerStreamItem.IsTalkerOfflineProperty, CreateRootBinding("SelectedTalker.IsOnline", true));
		item.Bind(TalkerStreamItem.CursorUpdateDelegateProperty, CreateRootBinding("CursorUpdateDelegate"));
		item.Bind(TalkerStreamItem.DropCommandProperty, CreateRootBinding("DropCommand"));

		var trigger = new EventTriggerBehavior();
		trigger.BeginInit();
		trigger.EventName = "PseudoClassesChanged";

		var action = new InvokeCommandAction();
		action.BeginInit();
		action.Bind(InvokeCommandActionBase.CommandProperty, CreateRootBinding("PseudoClassesChangedCommand"));
		action.InputConverter = this.FindResource("PseudoClassesToRoutingCommandConverter") as IValueConverter;
		action.EndInit();
		trigger.Actions.Add(action);

		trigger.EndInit();
		Interaction.GetBehaviors(item).Add(trigger);

		item.EndInit();
		return item;
	}
}
