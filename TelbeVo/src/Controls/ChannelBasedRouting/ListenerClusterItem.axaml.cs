/*
 * Defines a routing row control that extends PortContainer with bindable settings: three styled
 * command properties and a styled flag, plus two direct properties whose values live in private
 * fields. The paired markup loaded in the constructor is where these values are consumed. The code
 * here only stores them and reports each change through Avalonia's property system.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliGraph;
using ViewModels;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ListenerClusterItem : PortContainer
{
    /// <summary>
    /// Backing storage for CursorUpdateDelegate. Writes go through SetAndRaise so that bindings and
    /// observers see each change.
    /// </summary>
    private Func<object, object, object>? _cursorUpdateDelegate;
    private ICommand? _dropCommand;
    
    
    /// <summary>
    /// Runs on a click (tap) on the input port, not on the release that ends a drag, with this row's
    /// view model as the parameter.
    /// </summary>
    public static readonly StyledProperty<ICommand?> RemoveConnectionCommandProperty =
        AvaloniaProperty.Register<ListenerClusterItem, ICommand?>(nameof(RemoveConnectionCommand));
    
    /// <summary>
    /// A styled property, so a parent style or binding can supply the command without code in this
    /// class.
    /// </summary>
    public static readonly StyledProperty<ICommand?> NavigateToTalkerCommandProperty =
        AvaloniaProperty.Register<ListenerClusterItem, ICommand?>(nameof(NavigateToTalkerCommand));

    public static readonly StyledProperty<ICommand?> ChangeClusterNameCommandProperty =
        AvaloniaProperty.Register<ListenerClusterItem, ICommand?>(nameof(ChangeClusterNameCommand));
    
    /// <summary>
    /// With no default given at registration, this starts as false.
    /// </summary>
    public static readonly StyledProperty<bool> DisplayConnectionStatusProperty =
        AvaloniaProperty.Register<ListenerClusterItem, bool>(nameof(DisplayConnectionStatus));
    
    /// <summary>
    /// Direct properties keep their value in a field rather than the styled value store. The getter
    /// and setter lambdas route through the CLR property, so change notification still happens.
    /// </summary>
    public static readonly DirectProperty<ListenerClusterItem, Func<object?, object, object>?> CursorUpdateDelegateProperty =
        AvaloniaProperty.RegisterDirect<ListenerClusterItem, Func<object?, object, object>?>(nameof(CursorUpdateDelegate),
            o => o.CursorUpdateDelegate,
            (o, v) => o.CursorUpdateDelegate = v);

    public static readonly DirectProperty<ListenerClusterItem, ICommand?> DropCommandProperty =
        AvaloniaProperty.RegisterDirect<ListenerClusterItem, ICommand?>(nameof(DropCommand),
            o => o.DropCommand,
            (o, v) => o.DropCommand = v);

    public ListenerClusterItem()
    {
        // Builds the visual tree from the matching axaml. It must run before any named child
        // element is used.
        InitializeComponent();
    }

    public ICommand? RemoveConnectionCommand
    {
        get => GetValue(RemoveConnectionCommandProperty);
        set => SetValue(RemoveConnectionCommandProperty, value);
    }

    public ICommand? NavigateToTalkerCommand
    {
        get => GetValue(NavigateToTalkerCommandProperty);
        set => SetValue(NavigateToTalkerCommandProperty, value);
    }

    public ICommand? ChangeClusterNameCommand
    {
        get => GetValue(ChangeClusterNameCommandProperty);
        set => SetValue(ChangeClusterNameCommandProperty, value);
    }

    public bool DisplayConnectionStatus
    {
        get => GetValue(DisplayConnectionStatusProperty);
        set => SetValue(DisplayConnectionStatusProperty, value);
    }

    public Func<object?, object, object>? CursorUpdateDelegate
    {
        get => _cursorUpdateDelegate;
        // SetAndRaise assigns the field and raises a property change only when the new value
        // differs from the old one. Assigning the same delegate twice therefore notifies once.
        set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
    }

    public ICommand? DropCommand
    {
        get => _dropCommand;
        set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
    }
}
