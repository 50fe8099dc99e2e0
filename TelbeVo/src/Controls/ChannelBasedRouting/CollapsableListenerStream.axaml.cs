/*
 * Avalonia control built on CollapsablePortContainer that exposes two commands, a data template, a
 * cursor delegate and a drop command as bindable properties, so its markup and parent views can
 * wire behaviour in. The command properties are styled properties kept by Avalonia's property
 * system, while the template, delegate and drop command are direct properties stored in private
 * fields.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.Styling;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliGraph;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class CollapsableListenerStream : CollapsablePortContainer
{
    public CollapsableListenerStream()
    {
        // Loads the paired .axaml markup; it has to run before any named element from that markup
        // is used.
        InitializeComponent();
    }

    /// <summary>
    /// Fired from the input port's Tapped trigger (a click, not the release that ends a drag) with the
    /// row's ObservableListenerStream as parameter, so it runs on any click on that port, not only when a
    /// connection exists.
    /// </summary>
    public static readonly StyledProperty<ICommand> RemoveConnectionCommandProperty = AvaloniaProperty.Register<CollapsableListenerStream, ICommand>(nameof(RemoveConnectionCommand));
    /// <summary>
    /// Like RemoveConnectionCommand, this is a styled property, so styles and bindings can set it
    /// and it can be read back with GetValue.
    /// </summary>
    public static readonly StyledProperty<ICommand> NavigateToTalkerCommandProperty = AvaloniaProperty.Register<CollapsableListenerStream, ICommand>(nameof(NavigateToTalkerCommand));

    private IDataTemplate _indicatorTemplate;
    /// <summary>
    /// A direct property reads and writes the backing field through these accessors, with no
    /// styling priority levels.
    /// </summary>
    public static readonly DirectProperty<CollapsableListenerStream, IDataTemplate> IndicatorTemplateProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerStream, IDataTemplate>(nameof(IndicatorTemplate),
            o => o._indicatorTemplate, (o, v) => o.SetAndRaise(IndicatorTemplateProperty, ref o._indicatorTemplate, v));
    
    private Func<object, object, object> _cursorUpdateDelegate;
    /// <summary>
    /// The delegate takes two objects and returns an object; this control only stores it and raises
    /// change notification.
    /// </summary>
    public static readonly DirectProperty<CollapsableListenerStream, Func<object, object, object>> CursorUpdateDelegateProperty = AvaloniaProperty.RegisterDirect<CollapsableListenerStream, Func<object, object, object>>(
        nameof(CursorUpdateDelegate), o => o._cursorUpdateDelegate,
        (o, v) => o.SetAndRaise(CursorUpdateDelegateProperty, ref o._cursorUpdateDelegate, v));
    
    /// <summary>
    /// Stays null until something sets or binds DropCommand.
    /// </summary>
    private ICommand? _dropCommand;
    public static readonly DirectProperty<CollapsableListenerStream, ICommand> DropCommandProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerStream, ICommand>(nameof(DropCommand),
            o => o._dropCommand,
            (o, v) => o.SetAndRaise(DropCommandProperty, ref o._dropCommand, v));

    public ICommand RemoveConnectionCommand
    {
        // Reads the effective value, whether it comes from a binding, a style or a local set.
        get => GetValue(RemoveConnectionCommandProperty);
        set => SetValue(RemoveConnectionCommandProperty, value);
    }

    public ICommand NavigateToTalkerCommand
    {
        get => GetValue(NavigateToTalkerCommandProperty);
        set => SetValue(NavigateToTalkerCommandProperty, value);
    }

    public IDataTemplate IndicatorTemplate
    {
        get => _indicatorTemplate;
        // SetAndRaise raises PropertyChanged only when the new value differs from the field, which
        // keeps bindings from looping.
        set => SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value);
    }

    public Func<object, object, object> CursorUpdateDelegate
    {
        get => _cursorUpdateDelegate;
        set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
    }

    public ICommand DropCommand
    {
        get => _dropCommand;
        set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
    }
}
