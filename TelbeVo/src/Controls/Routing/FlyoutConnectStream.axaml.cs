/*
 * Declares a routing control whose state lives entirely in Avalonia styled properties, so a parent
 * view binds stream lists, a limit, an item command and sort settings into it, and the control's
 * own markup binds to them in turn. Only the open flag defaults to two-way binding; all other
 * properties default to one-way, flowing from the bound source into the control.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using ViewModels.CommonObservables;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using Avalonia.Markup.Xaml;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class FlyoutConnectStream : UserControl
{
    /// <summary>
    /// A binding on this property with no explicit mode writes back to its source when the control
    /// or its flyout changes the flag, because TwoWay is registered as the default binding mode.
    /// </summary>
    public static readonly StyledProperty<bool> IsFlyoutOpenProperty =
        AvaloniaProperty.Register<FlyoutConnectStream, bool>(nameof(IsFlyoutOpen), false, false, BindingMode.TwoWay);

    /// <summary>
    /// The default List is created once, at registration, so every instance left unbound reads that
    /// same collection object.
    /// </summary>
    public static readonly StyledProperty<ICollection<ObservableOutputStream>> OutputStreamsProperty =
        AvaloniaProperty.Register<FlyoutConnectStream, ICollection<ObservableOutputStream>>(nameof(OutputStreams),
            new List<ObservableOutputStream>(), false, BindingMode.OneWay);

    /// <summary>
    /// As with the output streams, one ObservableCollection created at registration serves as the
    /// default for each unbound instance.
    /// </summary>
    public static readonly StyledProperty<ObservableCollection<IStreamItem>> InputStreamsProperty =
        AvaloniaProperty.Register<FlyoutConnectStream, ObservableCollection<IStreamItem>>(nameof(InputStreams),
            new ObservableCollection<IStreamItem>(), false, BindingMode.OneWay);

    public static readonly StyledProperty<int> MaxStreamsProperty = AvaloniaProperty.Register<FlyoutConnectStream, int>(nameof(MaxStreams), 0, false, BindingMode.OneWay);

    public static readonly StyledProperty<ICommand> ItemCommandProperty = AvaloniaProperty.Register<FlyoutConnectStream, ICommand>(nameof(ItemCommand), null, false, BindingMode.OneWay);

    public static readonly StyledProperty<ListSortDirection> ListSortingDirectionProperty =
        AvaloniaProperty.Register<FlyoutConnectStream, ListSortDirection>(nameof(ListSortingDirection),
            ListSortDirection.Ascending, false, BindingMode.OneWay);

    public static readonly StyledProperty<int> ListSortingIndexProperty = AvaloniaProperty.Register<FlyoutConnectStream, int>(nameof(ListSortingIndex), 0, false, BindingMode.OneWay);

    public FlyoutConnectStream()
    {
        // Loads the paired axaml markup; named parts and bindings declared there exist only after
        // this call returns.
        InitializeComponent();
    }

    public bool IsFlyoutOpen
    {
        // These wrappers go through GetValue and SetValue rather than a backing field, so
        // bindings, styles and change notifications see every read and write.
        get => GetValue(IsFlyoutOpenProperty);
        set => SetValue(IsFlyoutOpenProperty, value);
    }

    public ICollection<ObservableOutputStream> OutputStreams
    {
        get => GetValue(OutputStreamsProperty);
        set => SetValue(OutputStreamsProperty, value);
    }

    public ObservableCollection<IStreamItem> InputStreams
    {
        get => GetValue(InputStreamsProperty);
        set => SetValue(InputStreamsProperty, value);
    }

    public int MaxStreams
    {
        get => GetValue(MaxStreamsProperty);
        set => SetValue(MaxStreamsProperty, value);
    }

    public ICommand ItemCommand
    {
        get => GetValue(ItemCommandProperty);
        set => SetValue(ItemCommandProperty, value);
    }

    public ListSortDirection ListSortingDirection
    {
        get => GetValue(ListSortingDirectionProperty);
        set => SetValue(ListSortingDirectionProperty, value);
    }

    public int ListSortingIndex
    {
        get => GetValue(ListSortingIndexProperty);
        set => SetValue(ListSortingIndexProperty, value);
    }
}
