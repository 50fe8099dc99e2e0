/*
 * Declares a user control that exposes nine styled properties so a host can configure it through
 * XAML, bindings or styles. These properties are two titles, an item source, sorting and filtering
 * member paths each paired with an optional value converter, a command and a cell template. Each
 * CLR property only reads or writes its registered styled property, so a value set by binding,
 * style or code lands in the same store. The constructor loads the markup before anything else.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using TelbeVo.Controls.Common.DataTable;
using System.Collections;
using System.Windows.Input;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ConnectionsToNotSelectedControl : UserControl
{
    public ConnectionsToNotSelectedControl()
    {
        // Loads the paired XAML markup; it must run before any named child element is used.
        InitializeComponent();
    }

    /// <summary>
    /// No registration here passes a default value, so every property starts as null until a host
    /// sets it.
    /// </summary>
    public static readonly StyledProperty<string?> DialogTitleProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, string?>(nameof(DialogTitle));

    public static readonly StyledProperty<string?> ColumnTitleProperty =
       AvaloniaProperty.Register<ConnectionsToNotSelectedControl, string?>(nameof(ColumnTitle));

    /// <summary>
    /// Typed as the non-generic IEnumerable, so any collection is accepted; this class adds no
    /// check of element types and no change handler.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, IEnumerable?>(nameof(ItemsSource));

    public static readonly StyledProperty<string?> SortingMemberPathProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, string?>(nameof(SortingMemberPath));

    /// <summary>
    /// Registered on its own, not linked to SortingMemberPath in this class, so setting one leaves
    /// the other unchanged.
    /// </summary>
    public static readonly StyledProperty<IValueConverter?> SortingMemberPathConverterProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, IValueConverter?>(
            nameof(SortingMemberPathConverter));

    public static readonly StyledProperty<string?> FilteringMemberPathProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, string?>(nameof(FilteringMemberPath));

    public static readonly StyledProperty<IValueConverter?> FilteringMemberPathConverterProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, IValueConverter?>(
            nameof(FilteringMemberPathConverter));

    /// <summary>
    /// Stored as given; this class never calls Execute or CanExecute itself.
    /// </summary>
    public static readonly StyledProperty<ICommand?> CommandProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, ICommand?>(nameof(Command));

    public static readonly StyledProperty<IDataTemplate?> CellContentTemplateProperty =
        AvaloniaProperty.Register<ConnectionsToNotSelectedControl, IDataTemplate?>(nameof(CellContentTemplate));

    public string? DialogTitle
    {
        // Returns the effective value, which can come from a local set, a binding or a style,
        // whichever has the highest priority.
        get => GetValue(DialogTitleProperty);
        set => SetValue(DialogTitleProperty, value);
    }

    public string? ColumnTitle
    {
        get => GetValue(ColumnTitleProperty);
        set => SetValue(ColumnTitleProperty, value);
    }

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public string? SortingMemberPath
    {
        get => GetValue(SortingMemberPathProperty);
        set => SetValue(SortingMemberPathProperty, value);
    }

    public IValueConverter? SortingMemberPathConverter
    {
        get => GetValue(SortingMemberPathConverterProperty);
        set => SetValue(SortingMemberPathConverterProperty, value);
    }

    public string? FilteringMemberPath
    {
        get => GetValue(FilteringMemberPathProperty);
        set => SetValue(FilteringMemberPathProperty, value);
    }

    public IValueConverter? FilteringMemberPathConverter
    {
        get => GetValue(FilteringMemberPathConverterProperty);
        set => SetValue(FilteringMemberPathConverterProperty, value);
    }

    public ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public IDataTemplate? CellContentTemplate
    {
        get => GetValue(CellContentTemplateProperty);
        set => SetValue(CellContentTemplateProperty, value);
    }
}
