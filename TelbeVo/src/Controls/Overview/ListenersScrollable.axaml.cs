/*
 * Gives a parent view one listener collection, three commands and an edit flag as bindable styled
 * properties, for the markup loaded by the constructor to bind against. The CLR properties only
 * forward to GetValue and SetValue, so every value lives in the Avalonia property system.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview;

using Avalonia.Markup.Xaml;

public partial class ListenersScrollable : UserControl
{
    /// <summary>
    /// The default collection is built once in this static initializer, so every instance that
    /// never sets Listeners reads that same collection object.
    /// </summary>
    public static readonly StyledProperty<ObservableCollection<ViewListener>> ListenersProperty =
        AvaloniaProperty.Register<ListenersScrollable, ObservableCollection<ViewListener>>(nameof(Listeners),
            new ObservableCollection<ViewListener>());

    /// <summary>
    /// The command properties have no default, so they read null until a binding or setter supplies
    /// one.
    /// </summary>
    public static readonly StyledProperty<ICommand> ChangeStreamNameCommandProperty =
        AvaloniaProperty.Register<ListenersScrollable, ICommand>(nameof(ChangeStreamNameCommand));

    /// <summary>
    /// Unless set, this reads false.
    /// </summary>
    public static readonly StyledProperty<bool> EditStreamNamesEnabledProperty =
        AvaloniaProperty.Register<ListenersScrollable, bool>(nameof(EditStreamNamesEnabled));

    public static readonly StyledProperty<ICommand> IdentifyCommandProperty =
        AvaloniaProperty.Register<ListenersScrollable, ICommand>(nameof(IdentifyCommand));

    public static readonly StyledProperty<ICommand> ShowStreamCommandProperty =
        AvaloniaProperty.Register<ListenersScrollable, ICommand>(nameof(ShowStreamCommand));

    /// <summary>
    /// Bindings and styles write through the property system directly rather than this setter, so
    /// logic added here would not run for them.
    /// </summary>
    public ObservableCollection<ViewListener> Listeners
    {
        get => GetValue(ListenersProperty);
        set => SetValue(ListenersProperty, value);
    }

    public ICommand ChangeStreamNameCommand
    {
        get => GetValue(ChangeStreamNameCommandProperty);
        set => SetValue(ChangeStreamNameCommandProperty, value);
    }

    public bool EditStreamNamesEnabled
    {
        get => GetValue(EditStreamNamesEnabledProperty);
        set => SetValue(EditStreamNamesEnabledProperty, value);
    }

    public ICommand IdentifyCommand
    {
        get => GetValue(IdentifyCommandProperty);
        set => SetValue(IdentifyCommandProperty, value);
    }

    public ICommand ShowStreamCommand
    {
        get => GetValue(ShowStreamCommandProperty);
        set => SetValue(ShowStreamCommandProperty, value);
    }

    public ListenersScrollable()
    {
        // Loads the paired markup, so it must run before the control is shown.
        this.InitializeComponent();
    }
}
