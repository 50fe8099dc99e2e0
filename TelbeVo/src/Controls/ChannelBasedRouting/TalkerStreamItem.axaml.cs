/*
 * An Avalonia control, derived from PortContainer, that exposes bindable settings for one talker
 * stream row: a remove-connection command, a mappings-edit flag, an offline flag, a cursor-update
 * delegate and a drop command. The first three are styled properties kept in Avalonia's value
 * store. The delegate and drop command are direct properties backed by private fields. The
 * constructor loads the control's XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using System;
using System.Windows.Input;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Common.NavigliGraph;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class TalkerStreamItem : PortContainer
{
	
	/// <summary>
	/// Backing fields for the two direct properties, written only through SetAndRaise in the
	/// property setters.
	/// </summary>
	private Func<object?, object?, object?>? _cursorUpdateDelegate;
	private ICommand? _dropCommand;

	/// <summary>
	/// Bound by the input port's Tapped trigger (a click, not the release that ends a drag), which
	/// passes the row's data context as the parameter.
	/// </summary>
	public readonly static StyledProperty<ICommand?> RemoveConnectionCommandProperty = AvaloniaProperty.Register<TalkerStreamItem, ICommand?>(nameof(RemoveConnectionCommand));
	/// <summary>
	/// Defaults to true, so mapping edits are allowed unless a binding or style sets it false.
	/// </summary>
	public readonly static StyledProperty<bool> SupportsMappingsEditProperty = AvaloniaProperty.Register<TalkerStreamItem, bool>(nameof(SupportsMappingsEdit), defaultValue: true);
	/// <summary>
	/// Defaults to false, so the talker counts as online until told otherwise.
	/// </summary>
	public readonly static StyledProperty<bool> IsTalkerOfflineProperty = AvaloniaProperty.Register<TalkerStreamItem, bool>(nameof(IsTalkerOffline), defaultValue: false);

	/// <summary>
	/// The getter and setter lambdas route binding reads and writes through the CLR property, so
	/// every change raises notification.
	/// </summary>
	public readonly static DirectProperty<TalkerStreamItem, Func<object?, object?, object?>?> CursorUpdateDelegateProperty = AvaloniaProperty.RegisterDirect<TalkerStreamItem, Func<object?, object?, object?>?>(
		nameof(CursorUpdateDelegate),
		o => o.CursorUpdateDelegate,
		(o, v) => o.CursorUpdateDelegate = v);

	public readonly static DirectProperty<TalkerStreamItem, ICommand?> DropCommandProperty = AvaloniaProperty.RegisterDirect<TalkerStreamItem, ICommand?>(
		nameof(DropCommand),
		o => o.DropCommand,
		(o, v) => { o.DropCommand = v; });

	public ICommand? RemoveConnectionCommand
	{
		get => GetValue(RemoveConnectionCommandProperty);
		set => SetValue(RemoveConnectionCommandProperty, value);
	}

	public bool SupportsMappingsEdit
	{
		get => GetValue(SupportsMappingsEditProperty);
		set => SetValue(SupportsMappingsEditProperty, value);
	}

	public bool IsTalkerOffline
	{
		get => GetValue(IsTalkerOfflineProperty);
		set => SetValue(IsTalkerOfflineProperty, value);
	}

	public Func<object?, object?, object?>? CursorUpdateDelegate
	{
		get => _cursorUpdateDelegate;
		// SetAndRaise updates the field and raises a change notification only when the new value
		// differs from the old one.
		set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
	}

	public ICommand? DropCommand
	{
		get => _dropCommand;
		set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
	}

	public TalkerStreamItem()
	{
		// Loads the compiled XAML, which must happen before any named parts of the control are
		// used.
		InitializeComponent();
	}
}
