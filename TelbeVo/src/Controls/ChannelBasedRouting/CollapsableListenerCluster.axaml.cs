/*
 * Avalonia control extending CollapsablePortContainer that exposes commands, a display flag and a
 * cursor delegate as bindable properties for its XAML to use. The three styled properties keep
 * their values in Avalonia's property system. The two direct properties keep theirs in private
 * fields and raise change notifications through SetAndRaise. The constructor loads the XAML first
 * and then resolves thisControl from the resulting name scope.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.Controls.Common.NavigliGraph;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class CollapsableListenerCluster : CollapsablePortContainer
{
    public static readonly StyledProperty<ICommand> RemoveConnectionCommandProperty 
        = AvaloniaProperty.Register<CollapsableListenerCluster, ICommand>(nameof(RemoveConnectionCommand));

    public static readonly StyledProperty<ICommand> NavigateToTalkerCommandProperty 
        = AvaloniaProperty.Register<CollapsableListenerCluster, ICommand>(nameof(NavigateToTalkerCommand));

    /// <summary>
    /// No default value is registered, so connection status display is off until it is set or
    /// bound.
    /// </summary>
    public static readonly StyledProperty<bool> DisplayConnectionStatusProperty =
        AvaloniaProperty.Register<CollapsableListenerCluster, bool>(nameof(DisplayConnectionStatus));

    /// <summary>
    /// Direct property: the getter and setter lambdas route through the CLR property, so reads and
    /// writes reach _cursorUpdateDelegate and notifications come from SetAndRaise.
    /// </summary>
    public static readonly DirectProperty<CollapsableListenerCluster, Func<object, object, object>> CursorUpdateDelegateProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerCluster, Func<object, object, object>>(nameof(CursorUpdateDelegate),
            x => x.CursorUpdateDelegate, (x, y) => x.CursorUpdateDelegate = y);
    
    public static readonly DirectProperty<CollapsableListenerCluster, ICommand> DropCommandProperty =
        AvaloniaProperty.RegisterDirect<CollapsableListenerCluster, ICommand>(nameof(DropCommand),
            x => x.DropCommand, (x, y) => x.DropCommand = y);

    /// <summary>
    /// Backing fields for the direct properties; write them only through their properties, or
    /// bindings will not see the change.
    /// </summary>
    private Func<object, object, object> _cursorUpdateDelegate;
    private ICommand _dropCommand;

    public bool DisplayConnectionStatus
    {
        get => GetValue(DisplayConnectionStatusProperty);
        set => SetValue(DisplayConnectionStatusProperty, value);
    }

    public ICommand NavigateToTalkerCommand
    {
        get => GetValue(NavigateToTalkerCommandProperty);
        set => SetValue(NavigateToTalkerCommandProperty, value);
    }

    public Func<object, object, object> CursorUpdateDelegate
    {
        get => _cursorUpdateDelegate;
        // SetAndRaise raises a property-changed notification only when the new value differs from
        // the stored one.
        set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
    }

    /// <summary>
    /// Invoked on a click (tap) on the input port, not on the release that ends a drag, with the row's
    /// DataContext as the parameter.
    /// The same click handles both a direct connection and the "other connections" state.
    /// </summary>
    public ICommand RemoveConnectionCommand
    {
        get => GetValue(RemoveConnectionCommandProperty);
        set => SetValue(RemoveConnectionCommandProperty, value);
    }

    public ICommand DropCommand
    {
        get => _dropCommand;
        set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
    }

    public CollapsableListenerCluster()
    {
        // Named elements exist only after the XAML is loaded, so this call must come before the
        // lookup. If there is no name scope, or no element of that name, thisControl is left null.
        AvaloniaXamlLoader.Load(this);
        thisControl = this.FindNameScope()?.Find<CollapsablePortContainer>(nameof(thisControl));
    }
}
