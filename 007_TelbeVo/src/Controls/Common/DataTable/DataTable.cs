using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using EntityModels.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Immutable;
using System.ComponentModel;
using Avalonia.Animation;
using Avalonia.Media;
using Avalonia.Styling;
using ViewModels;
using Avalonia.Collections;

namespace TelbeVo.Controls.Common.DataTable;

public partial class DataTable : TemplatedControl
{
    #region First region
    #region Public fields
    /// <summary>
    /// DataItems is a direct property, so the value lives in the _dataItems field and no styles or
    /// bindings priorities apply to it.
    /// </summary>
    public static readonly DirectProperty<DataTable, ObservableCollection<BaseItem>> DataItemsProperty = AvaloniaProperty.RegisterDirect<DataTable, ObservableCollection<BaseItem>>(
        nameof(DataItems), 
        (o)=> o.DataItems, 
        (o, v)=> o.DataItems = v);
    /// <summary>
    /// ProcessedItems holds the view the list shows after filtering and sorting. It is a direct
    /// property backed by _processedItems.
    /// </summary>
    public static readonly DirectProperty<DataTable, DataGridCollectionView> ProcessedItemsProperty = AvaloniaProperty.RegisterDirect<DataTable, DataGridCollectionView>(
        nameof(ProcessedItems), 
        (o) => o.ProcessedItems, 
        (o, v) => o.ProcessedItems = v);

    public static readonly StyledProperty<System.Collections.IEnumerable> ItemsSourceProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.IEnumerable>(nameof(ItemsSource));
    public static readonly StyledProperty<DataTableSelectionMode> SelectionModeProperty = 
        AvaloniaProperty.Register<DataTable, DataTableSelectionMode>(nameof(SelectionMode));
    public static readonly StyledProperty<object> SelectedItemProperty = 
        AvaloniaProperty.Register<DataTable, object>(nameof(SelectedItem));
    public static readonly StyledProperty<System.Collections.IList> SelectedItemsProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.IList>(nameof(SelectedItems));

    /// <summary>
    /// This property and the item and group template properties are registered with literal names,
    /// not nameof, so a rename of the CLR property will not follow here.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("HeaderTemplate");
    public static readonly StyledProperty<IDataTemplate> CommonColumnHeaderTemplateProperty =
        AvaloniaProperty.Register<DataTable, IDataTemplate>(nameof(CommonColumnHeaderTemplate));

    public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("ItemTemplate");
    public static readonly StyledProperty<IDataTemplate> GroupItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("GroupItemTemplate");
    public static readonly StyledProperty<IDataTemplate> NestedItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>(nameof(NestedItemTemplate));
    public static readonly StyledProperty<IControlTemplate> ChevronTemplateProperty = AvaloniaProperty.Register<DataTable, IControlTemplate>(nameof(ChevronTemplate));

    /// <summary>
    /// The list holds untyped column descriptions. ColumnsWidth is a separate list of widths and is
    /// expected to match it by index.
    /// </summary>
    public static readonly StyledProperty<System.Collections.Generic.List<object>> ColumnsDefinitionProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.Generic.List<object>>(nameof(ColumnsDefinition));
    public static readonly StyledProperty<System.Collections.Generic.IList<double>> ColumnsWidthProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.Generic.IList<double>>(nameof(ColumnsWidth));
    public static readonly StyledProperty<bool> ShowFiltersProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(ShowFilters));
    public static readonly StyledProperty<bool> UseManualProcessingProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(UseManualProcessing));
    /// <summary>
    /// When no delegate is set, filtering falls back to FilterManager.DefaultFilterDelegate. The
    /// delegate receives the filter values keyed by string and the item to test, and it returns
    /// whether the item is kept.
    /// </summary>
    public static readonly StyledProperty<System.Func<IDictionary<string, object>, object, bool>> FilterDelegateProperty = 
        AvaloniaProperty.Register<DataTable, System.Func<IDictionary<string, object>, object, bool>>(nameof(FilterDelegate), FilterManager.DefaultFilterDelegate);

    public static readonly StyledProperty<ListSortDirection> SortingDirectionProperty = 
        AvaloniaProperty.Register<DataTable, ListSortDirection>(nameof(SortingDirection), defaultValue: ListSortDirection.Ascending);
    /// <summary>
    /// The default of -1 means no column is sorted. Any other value selects the column to sort by.
    /// </summary>
    public static readonly StyledProperty<int> SortingIndexProperty = 
        AvaloniaProperty.Register<DataTable, int>(nameof(SortingIndex), defaultValue: -1);
    public static readonly StyledProperty<bool> UseDefaultSortingValueProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(UseDefaultSortingValue), defaultValue: false);
    /// <summary>
    /// The comparer receives two items, a column index, the sort direction and an optional int, and
    /// returns an ordering result. It has no default, so it is null until it is set.
    /// </summary>
    public static readonly StyledProperty<Func<object?, object?, int, ListSortDirection, int?, int>> SortingDelegateProperty = 
        AvaloniaProperty.Register<DataTable, Func<object?, object?, int, ListSortDirection, int?, int>>(
            nameof(SortingDelegate));

    /// <summary>
    /// The row height defaults to 20 device-independent pixels.
    /// </summary>
    public static readonly StyledProperty<double> PreferedRowHeightProperty = 
        AvaloniaProperty.Register<DataTable, double>(nameof(PreferedRowHeight), defaultValue: 20);

    public static readonly StyledProperty<FlyoutBase?> ItemContextFlyoutProperty = 
        AvaloniaProperty.Register<DataTable, FlyoutBase?>(nameof(ItemContextFlyout));
    public static readonly StyledProperty<bool> UseDefaultVirtualizationProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(UseDefaultVirtualization), defaultValue: false);
    #endregion
    private readonly DataTemplates _alternateTemplates;

    /// <summary>
    /// This flag is tied to when the code may change the SelectedItems collection.
    /// </summary>
    private bool _canModifySelectionCollection;
    #region Private fields
    private List<DataTableColumn> _columns;
    private DataTableListBox _listBox;
    private ObservableCollection<BaseItem> _dataItems;
    private DataGridCollectionView _processedItems;
    private DataTableCellsPresenter _headerCellsPresenter;
    #endregion
    #endregion
}
