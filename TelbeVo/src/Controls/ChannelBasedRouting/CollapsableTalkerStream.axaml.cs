/*
 * Holds the bindable settings of a collapsible talker-stream row. Flags and three of the commands
 * are Avalonia styled properties, which take values from bindings and styles. The indicator
 * template, drop command and cursor delegate are direct properties backed by private fields. The
 * control has no logic of its own: the XAML loaded in the constructor binds to these properties,
 * so values set by a parent view reach the row's template.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using TelbeVo.Controls.Common.NavigliGraph;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class CollapsableTalkerStream : CollapsablePortContainer
{
    #region properties
    /// <summary>
    /// Bound in the XAML to Tapped on the input port (a click, not the release that ends a drag), with
    /// the row's data context as parameter. The port is disabled when mappings edit is unsupported, the
    /// talker is offline or interaction is disabled, so it cannot fire then.
    /// </summary>
    public static readonly StyledProperty<ICommand?> RemoveConnectionCommandProperty =
        AvaloniaProperty.Register<CollapsableTalkerStream, ICommand?>(nameof(RemoveConnectionCommand));

    /// <summary>
    /// Defaults to true, so editing stays enabled until a parent binds false.
    /// </summary>
    public static readonly StyledProperty<bool> SupportsMappingsEditProperty =
        AvaloniaProperty.Register<CollapsableTalkerStream, bool>(nameof(SupportsMappingsEdit), true);

    /// <summary>
    /// Defaults to false, so a row counts as online unless told otherwise.
    /// </summary>
    public static readonly StyledProperty<bool> IsTalkerOfflineProperty =
        AvaloniaProperty.Register<CollapsableTalkerStream, bool>(nameof(IsTalkerOffline), false);

    public static readonly StyledProperty<ICommand?> NavigateToListenerCommandProperty = AvaloniaProperty.Register<CollapsableTalkerStream, ICommand?>(
        nameof(NavigateToListenerCommand));
    #endregion properties

    /// <see cref="IndicatorTemplate"/>
    public static readonly DirectProperty<CollapsableTalkerStream, IDataTemplate?>
        IndicatorTemplateProperty =
            AvaloniaProperty.RegisterDirect<CollapsableTalkerStream, IDataTemplate?>(
                nameof(IndicatorTemplate), o => o.IndicatorTemplate, (o, v) => o.IndicatorTemplate = v);

    /// <see cref="CursorUpdateDelegate"/>
    public static readonly DirectProperty<CollapsableTalkerStream, Func<object?, object?, object?>?>
        CursorUpdateDelegateProperty =
            AvaloniaProperty.RegisterDirect<CollapsableTalkerStream, Func<object?, object?, object?>?>(
                nameof(CursorUpdateDelegate), o => o.CursorUpdateDelegate, (o, v) => o.CursorUpdateDelegate = v);

    /// <see cref="DropCommand"/>
    public static readonly DirectProperty<CollapsableTalkerStream, ICommand?> DropCommandProperty
        = AvaloniaProperty.RegisterDirect<CollapsableTalkerStream, ICommand?>(nameof(DropCommand),
            o => o.DropCommand, (o, v) => o.DropCommand = v);

    /// <summary>
    /// These fields are the only storage for the direct properties, so always write them through
    /// the setters below, or bindings will not be notified.
    /// </summary>
    private IDataTemplate? _indicatorTemplate;
    private Func<object?, object?, object?>? _cursorUpdateDelegate;
    private ICommand? _dropCommand;

    /// <summary>
    /// InitializeComponent must run first so that the XAML content exists before any bindings to
    /// these properties resolve.
    /// </summary>
    public CollapsableTalkerStream()
    {
        InitializeComponent();
    }

    public bool SupportsMappingsEdit
    {
        get => GetValue(SupportsMappingsEditProperty);
        set => SetValue(SupportsMappingsEditProperty, value);
    }

    /// <summary>
    /// SetAndRaise raises a property change only when the new value differs from the stored one, so
    /// setting the same command again notifies no one.
    /// </summary>
    public ICommand? DropCommand
    {
        get => _dropCommand;
        set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
    }

    public bool IsTalkerOffline
    {
        get => GetValue(IsTalkerOfflineProperty);
        set => SetValue(IsTalkerOfflineProperty, value);
    }

    public ICommand? RemoveConnectionCommand
    {
        get => GetValue(RemoveConnectionCommandProperty);
        set => SetValue(RemoveConnectionCommandProperty, value);
    }

    public ICommand? NavigateToListenerCommand
    {
        get => GetValue(NavigateToListenerCommandProperty);
        set => SetValue(NavigateToListenerCommandProperty, value);
    }

    public IDataTemplate? IndicatorTemplate
    {
        get => _indicatorTemplate; 
        set => SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value);
    }

    /// <summary>
    /// The delegate takes two objects and returns one; the control only stores it and passes it on
    /// to whatever binds to it.
    /// </summary>
    public Func<object?, object?, object?>? CursorUpdateDelegate
    {
        get => _cursorUpdateDelegate;
        set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
    }
}
