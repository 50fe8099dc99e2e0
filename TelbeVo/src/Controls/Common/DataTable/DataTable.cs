/*
 * Turns any ItemsSource into a flat list of row wrappers (plain rows, group rows and their nested
 * child rows) and shows them through a filtered and sorted DataGridCollectionView in the list box
 * named PART_ListBox in the template. Columns are built from ColumnsDefinition, attached to the
 * table and listened to, so filter changes re-filter the view and visibility or width changes
 * resolve the widths again. Selection is kept in step both ways: SelectedItem and SelectedItems
 * hold core objects, the list box holds wrappers, and _canModifySelectionCollection stops each
 * side's updates from echoing back to the other. Until OnApplyTemplate has found the list box and
 * header presenter, source and column changes only rebuild the rows and the view, and the list box
 * steps are skipped.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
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
using Avalonia.Controls.Presenters;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Collections.Specialized;
using System.Linq;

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

    /// <summary>
    /// Setting it rebuilds every row wrapper through OnPropertyChanged; when the value raises
    /// collection changes, later adds and removes are followed too.
    /// </summary>
    public static readonly StyledProperty<System.Collections.IEnumerable> ItemsSourceProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.IEnumerable>(nameof(ItemsSource));
    /// <summary>
    /// Multiple maps to the list box's multiple mode and every other value to single; None also
    /// undoes any selection the list box makes.
    /// </summary>
    public static readonly StyledProperty<DataTableSelectionMode> SelectionModeProperty = 
        AvaloniaProperty.Register<DataTable, DataTableSelectionMode>(nameof(SelectionMode));
    /// <summary>
    /// Holds the core object of the selected row, never the wrapper, and is two-way by default.
    /// </summary>
    public static readonly StyledProperty<object> SelectedItemProperty = 
        AvaloniaProperty.Register<DataTable, object>(nameof(SelectedItem), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// Holds core objects; when the assigned list raises collection changes, those changes are
    /// mirrored into the list box selection.
    /// </summary>
    public static readonly StyledProperty<System.Collections.IList> SelectedItemsProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.IList>(nameof(SelectedItems), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    /// <summary>
    /// This property and the item and group template properties are registered with literal names,
    /// not nameof, so a rename of the CLR property will not follow here.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("HeaderTemplate");
    public static readonly StyledProperty<IDataTemplate> CommonColumnHeaderTemplateProperty =
        AvaloniaProperty.Register<DataTable, IDataTemplate>(nameof(CommonColumnHeaderTemplate));

    /// <summary>
    /// When still null at template application, a default that builds one cells presenter per row
    /// is put in.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("ItemTemplate");
    /// <summary>
    /// The default puts ChevronTemplate in front of the first cell of a group row.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> GroupItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>("GroupItemTemplate");
    /// <summary>
    /// The default indents the first cell of a child row by 40 pixels.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> NestedItemTemplateProperty = 
        AvaloniaProperty.Register<DataTable, IDataTemplate>(nameof(NestedItemTemplate));
    /// <summary>
    /// Used by the default group template as the Template of a ContentControl placed before the
    /// first cell.
    /// </summary>
    public static readonly StyledProperty<IControlTemplate> ChevronTemplateProperty = AvaloniaProperty.Register<DataTable, IControlTemplate>(nameof(ChevronTemplate));

    /// <summary>
    /// The list holds untyped column descriptions. ColumnsWidth is a separate list of widths and is
    /// expected to match it by index.
    /// </summary>
    public static readonly StyledProperty<System.Collections.Generic.List<object>> ColumnsDefinitionProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.Generic.List<object>>(nameof(ColumnsDefinition));
    /// <summary>
    /// Reset to null when its count stops matching the columns, and written back both by width
    /// resolution and by header dragging.
    /// </summary>
    public static readonly StyledProperty<System.Collections.Generic.IList<double>> ColumnsWidthProperty = 
        AvaloniaProperty.Register<DataTable, System.Collections.Generic.IList<double>>(nameof(ColumnsWidth), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// Turning it on re-filters and then focuses the first filter text box in the header.
    /// </summary>
    public static readonly StyledProperty<bool> ShowFiltersProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(ShowFilters));
    /// <summary>
    /// When true, a change to an item's property does not refresh the view.
    /// </summary>
    public static readonly StyledProperty<bool> UseManualProcessingProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(UseManualProcessing));
    /// <summary>
    /// When no delegate is set, filtering falls back to FilterManager.DefaultFilterDelegate. The
    /// delegate receives the filter values keyed by string and the item to test, and it returns
    /// whether the item is kept.
    /// </summary>
    public static readonly StyledProperty<System.Func<IDictionary<string, object>, object, bool>> FilterDelegateProperty = 
        AvaloniaProperty.Register<DataTable, System.Func<IDictionary<string, object>, object, bool>>(nameof(FilterDelegate), FilterManager.DefaultFilterDelegate);

    /// <summary>
    /// A change re-runs UpdateSorting, which rebuilds the sort descriptions.
    /// </summary>
    public static readonly StyledProperty<ListSortDirection> SortingDirectionProperty = 
        AvaloniaProperty.Register<DataTable, ListSortDirection>(nameof(SortingDirection), defaultValue: ListSortDirection.Ascending, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// The default of -1 means no column is sorted. Any other value selects the column to sort by.
    /// </summary>
    public static readonly StyledProperty<int> SortingIndexProperty = 
        AvaloniaProperty.Register<DataTable, int>(nameof(SortingIndex), defaultValue: -1, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// The only effect shown here is that a change re-runs UpdateSorting.
    /// </summary>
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
    /// <summary>
    /// Read once in OnApplyTemplate; OnPropertyChanged has no branch for it, so the list box keeps
    /// the value it had when the template was applied.
    /// </summary>
    public static readonly StyledProperty<bool> UseDefaultVirtualizationProperty = 
        AvaloniaProperty.Register<DataTable, bool>(nameof(UseDefaultVirtualization), defaultValue: false);
    #endregion
    /// <summary>
    /// Copied into the list box's AlternateTemplates each time the template is applied.
    /// </summary>
    private readonly DataTemplates _alternateTemplates = new();

    /// <summary>
    /// This flag is tied to when the code may change the SelectedItems collection.
    /// </summary>
    private bool _canModifySelectionCollection;
    #region Private fields
    /// <summary>
    /// Built from ColumnsDefinition; each column in it is attached to this table and observed.
    /// </summary>
    private List<DataTableColumn> _columns;
    /// <summary>
    /// Null until OnApplyTemplate; selection and template methods return early or are not reached
    /// while it is null.
    /// </summary>
    private DataTableListBox _listBox;
    /// <summary>
    /// Flat row list: a group row is followed directly by its nested rows while it is expanded.
    /// </summary>
    private ObservableCollection<BaseItem> _dataItems;
    /// <summary>
    /// Wraps DataItems; it is replaced, never reused, each time the rows are rebuilt.
    /// </summary>
    private DataGridCollectionView _processedItems;
    /// <summary>
    /// Set by the default header template, so it is null until a header has been built;
    /// FocusFilterTextBox searches it.
    /// </summary>
    private DataTableCellsPresenter _headerCellsPresenter;
    #endregion
    #endregion

    /// <summary>
    /// Non-null only after a template with this part is applied, which is the sign
    /// HandleNewColumnsDefinition uses to rebuild the header and rows.
    /// </summary>
    private ContentPresenter _headerPresenter;

    /// <summary>
    /// Setting SelectedItems and ColumnsDefinition here already runs OnPropertyChanged: the
    /// AvaloniaList gets the collection handler, and an empty column list is built, while every
    /// list box step returns early because there is no list box yet.
    /// </summary>
    public DataTable()
    {
        _columns = new List<DataTableColumn>();
        _dataItems = new ObservableCollection<BaseItem>();
        SelectedItems = new AvaloniaList<object>();
        ColumnsDefinition = new List<object>();
        _canModifySelectionCollection = true;
    }

    #region Property accessors
    public ObservableCollection<BaseItem> DataItems
    {
        get => _dataItems;
        set => SetAndRaise(DataItemsProperty, ref _dataItems, value);
    }

    public DataGridCollectionView ProcessedItems
    {
        get => _processedItems;
        private set => SetAndRaise(ProcessedItemsProperty, ref _processedItems, value);
    }

    /// <summary>
    /// Copies the columns into a new immutable list on each call, so callers cannot change the
    /// internal list.
    /// </summary>
    public ImmutableList<DataTableColumn> Columns => ImmutableList.Create(_columns.ToArray());

    public System.Collections.IEnumerable ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public DataTableSelectionMode SelectionMode
    {
        get => GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public System.Collections.IList SelectedItems
    {
        get => GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    public IDataTemplate HeaderTemplate
    {
        get => GetValue(HeaderTemplateProperty);
        set => SetValue(HeaderTemplateProperty, value);
    }

    public IDataTemplate CommonColumnHeaderTemplate
    {
        get => GetValue(CommonColumnHeaderTemplateProperty);
        set => SetValue(CommonColumnHeaderTemplateProperty, value);
    }

    public IDataTemplate NestedItemTemplate
    {
        get => GetValue(NestedItemTemplateProperty);
        set => SetValue(NestedItemTemplateProperty, value);
    }

    public List<object> ColumnsDefinition
    {
        get => GetValue(ColumnsDefinitionProperty);
        set => SetValue(ColumnsDefinitionProperty, value);
    }

    public IList<double> ColumnsWidth
    {
        get => GetValue(ColumnsWidthProperty);
        set => SetValue(ColumnsWidthProperty, value);
    }

    public bool ShowFilters
    {
        get => GetValue(ShowFiltersProperty);
        set => SetValue(ShowFiltersProperty, value);
    }

    public Func<IDictionary<string, object>, object, bool> FilterDelegate
    {
        get => GetValue(FilterDelegateProperty);
        set => SetValue(FilterDelegateProperty, value);
    }

    public ListSortDirection SortingDirection
    {
        get => GetValue(SortingDirectionProperty);
        set => SetValue(SortingDirectionProperty, value);
    }

    public int SortingIndex
    {
        get => GetValue(SortingIndexProperty);
        set => SetValue(SortingIndexProperty, value);
    }

    public bool UseDefaultVirtualization
    {
        get => GetValue(UseDefaultVirtualizationProperty);
        set => SetValue(UseDefaultVirtualizationProperty, value);
    }
    #endregion

    #region Template and property changes
    /// <summary>
    /// The order matters: columns and templates must exist before the list box gets its data
    /// templates and items, and the selection is pushed into the list box before the
    /// SelectionChanged handler is attached, so the setup itself writes nothing back to
    /// SelectedItem or SelectedItems.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // Detaches from a previous list box, so applying a new template does not leave the handler
        // on the old one.
        if (_listBox != null)
            _listBox.SelectionChanged -= CoreCollectionSelectionChanged;

        _listBox = e.NameScope.Find<DataTableListBox>("PART_ListBox")
                   ?? throw new InvalidOperationException("PART_ListBox element not found.");
        _listBox.UseDefaultVirtualization = UseDefaultVirtualization;
        // Columns written in XAML are added to the definition list in place, which raises no
        // property change.
        if (_columns.Count != (ColumnsDefinition?.Count ?? 0))
            HandleNewColumnsDefinition();
        // Defaults are created only where nothing was set, so templates given from outside are
        // kept.
        HeaderTemplate ??= CreateDefaultHeaderTemplate();
        ItemTemplate ??= CreateDefaultItemTemplate();
        GroupItemTemplate ??= CreateGroupItemTemplate();
        NestedItemTemplate ??= CreateNestedItemTemplate();
        // The header part may be absent; then no header is built and column changes do not rebuild
        // rows.
        _headerPresenter = e.NameScope.Find<ContentPresenter>("PART_HeaderPresenter");
        if (_headerPresenter != null)
            _headerPresenter.Content = HeaderTemplate.Build(this);

        // Templates are added before ItemsSource is set, so the first containers already use them.
        AddDefaultListBoxTemplates();
        AddAlternateListBoxTemplates();
        _listBox.ItemsSource = ProcessedItems;
        HandleCoreCollectionSelectionMode();
        UpdateCoreCollectionSingleSelection();
        UpdateCoreCollectionMultiSelection();
        _listBox.SelectionChanged += CoreCollectionSelectionChanged;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Each watched property is routed to its own handler; unrelated properties only reach the
        // base class.
        if (change.Property == ItemsSourceProperty)
            HandleNewSourceCollection(change.NewValue, change.OldValue);
        else if (change.Property == ColumnsDefinitionProperty)
            HandleNewColumnsDefinition();
        else if (change.Property == SelectionModeProperty)
            HandleCoreCollectionSelectionMode();
        else if (change.Property == SelectedItemProperty)
            UpdateCoreCollectionSingleSelection();
        else if (change.Property == SelectedItemsProperty)
        {
            // The handler moves from the old list to the new one, so only the current
            // SelectedItems is followed.
            if (change.OldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= SelectedItemsCollectionChanged;
            if (change.NewValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += SelectedItemsCollectionChanged;
            UpdateCoreCollectionMultiSelection();
        }
        else if (change.Property == ShowFiltersProperty || change.Property == FilterDelegateProperty)
        {
            // Filtering runs first, so the filter box is focused in a header whose rows already
            // match the filters.
            UpdateFiltering();
            if (ShowFilters)
                FocusFilterTextBox();
        }
        else if (change.Property == SortingIndexProperty || change.Property == SortingDirectionProperty
                 || change.Property == SortingDelegateProperty || change.Property == UseDefaultSortingValueProperty)
            UpdateSorting();
        else if (change.Property == BoundsProperty && change.GetOldValue<Rect>().Width != change.GetNewValue<Rect>().Width)
            ResolveColumnsWidth();
    }
    #endregion

    #region Columns
    /// <summary>
    /// Drops the old columns, builds and attaches the new ones, drops stale widths and reapplies
    /// sorting, since SortingIndex may now point at a different column.
    /// </summary>
    private void HandleNewColumnsDefinition()
    {
        // The old columns are detached from this table before the list is replaced.
        _columns.ForEach(ReleaseColumn);
        _columns = (ColumnsDefinition ?? new List<object>()).Select(CreateColumn).ToList();
        _columns.ForEach(ObserveColumn);
        // For example, three stored widths for four columns are cleared, so the next resolution
        // starts from the declared widths.
        if (ColumnsWidth != null && ColumnsWidth.Count != _columns.Count)
            ColumnsWidth = null;
        UpdateSorting();
        // Once the template is applied, the header and the rows are built again for the new
        // columns (new row templates, so no recycled row keeps the old cells).
        if (_headerPresenter != null && HeaderTemplate != null)
        {
            // The header and the row templates are made again and the view is refreshed, so every
            // row is rebuilt with the new columns.
            _headerPresenter.Content = HeaderTemplate.Build(this);
            AddDefaultListBoxTemplates();
            ProcessedItems?.Refresh();
        }
    }

    private static void ReleaseColumn(DataTableColumn column) => column.DetachFromTable();

    private void ObserveColumn(DataTableColumn column)
    {
        column.AttachToTable(this);
        column.PropertyChanged += ColumnPropertyChanged;
    }

    /// <summary>
    /// Removing the handler before adding it keeps each column subscribed at most once, however
    /// often this runs.
    /// </summary>
    private void AddColumnsListeners()
    {
        foreach (DataTableColumn column in _columns)
        {
            column.PropertyChanged -= ColumnPropertyChanged;
            column.PropertyChanged += ColumnPropertyChanged;
        }
    }

    /// <summary>
    /// Filter changes re-filter the rows; visibility and width limits only change layout, so they
    /// resolve the widths again.
    /// </summary>
    private void ColumnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property == DataTableColumn.FilterProperty || e.Property == DataTableColumn.IsFilterVisibleProperty)
            UpdateFiltering(true);
        else if (e.Property == DataTableColumn.IsVisibleProperty || e.Property == DataTableColumn.WidthProperty
            || e.Property == DataTableColumn.MinWidthProperty || e.Property == DataTableColumn.MaxWidthProperty)
            ResolveColumnsWidth();
    }

    /// <summary>
    /// Widths not yet held for every column start from the declared ones: fixed widths, star
    /// weights (shared out in proportion), 0 for auto.
    /// </summary>
    private void ResolveColumnsWidth()
    {
        // For example, columns of 100, Auto and 2* start from [100, 0, 2] when the stored widths
        // do not fit the column count.
        IList<double> oldWidths = ColumnsWidth?.Count == _columns.Count
            ? ColumnsWidth
            : _columns.Select(column => column.Width.IsAuto ? 0d : column.Width.Value).ToList();
        // Widths are replaced only when resolution succeeds; otherwise the stored ones stay.
        if (this.TryResolveWidth(oldWidths, out var widths))
            ColumnsWidth = widths;
    }

    /// <summary>
    /// Columns are used as they are; a column template is built with the DataContext at that
    /// moment; anything else throws, and a null definition gives a message with an empty type name.
    /// </summary>
    private DataTableColumn CreateColumn(object definition) => definition switch
    {
        DataTableColumn column => column,
        DataTableColumnTemplate template => template.Build(DataContext),
        _ => throw new InvalidOperationException($"{definition?.GetType().Name} is not a column definition."),
    };

    /// <summary>
    /// The presenter is kept in a field so the filter box can be found; each header build replaces
    /// it.
    /// </summary>
    private Control CreateHeaderCellsPresenter()
    {
        _headerCellsPresenter = new DataTableCellsPresenter { ShowGrip = true };
        _headerCellsPresenter.Children.AddRange(CreateHeaderContainers());
        return _headerCellsPresenter;
    }

    /// <summary>
    /// ToList creates every header control once, instead of each time the sequence is read.
    /// </summary>
    private IEnumerable<Control> CreateHeaderContainers() =>
        _columns.Select(column => CreateColumnHeader(column, this)).ToList();

    private IEnumerable<Control> CreateCellContainers() => ConvertForItemsSource();

    private Control GenerateContainer(DataTableColumn column) => column.CreateCellTemplateControl();

    /// <summary>
    /// Out-of-range indexes, such as the unsorted value -1, give null.
    /// </summary>
    private string ResolveMemberPathFromIndex(int index) =>
        index >= 0 && index < _columns.Count ? _columns[index].SortingMemberPath : null;

    /// <summary>
    /// Does nothing while ColumnsWidth is null, so dragging only moves widths that have already
    /// been resolved.
    /// </summary>
    internal void ApplyDraggingDelta(int columnIndex, double delta)
    {
        if (ColumnsWidth != null)
            ColumnsWidth = this.OffsetNext(columnIndex, delta);
    }

    /// <summary>
    /// Looks for the first TextBox with the ColumnFilter class in the header; when no header or no
    /// such box exists, nothing happens.
    /// </summary>
    private void FocusFilterTextBox()
    {
        _headerCellsPresenter?.GetVisualDescendants().OfType<TextBox>()
            .FirstOrDefault(textBox => textBox.Classes.Contains("ColumnFilter"))?.Focus();
    }
    #endregion

    #region Templates
    private IDataTemplate CreateDefaultHeaderTemplate() => new FuncDataTemplate<object>((_, _) => CreateHeaderCellsPresenter());

    private IDataTemplate CreateDefaultItemTemplate() => new FuncDataTemplate<object>((_, _) => CreateItemCellsPresenter(this));

    /// <summary>
    /// Cells [A, B, C] become a grid holding the chevron and A, then B and C; with no cells only
    /// the chevron is shown.
    /// </summary>
    private IDataTemplate CreateGroupItemTemplate() => new FuncDataTemplate<object>((_, _) =>
    {
        var presenter = new DataTableCellsPresenter();
        var cells = CreateCellContainers().ToList();
        var firstCellGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto, *") };
        firstCellGrid.Children.Add(new ContentControl { Template = ChevronTemplate });
        if (cells.FirstOrDefault() is { } firstCell)
        {
            Grid.SetColumn(firstCell, 1);
            firstCellGrid.Children.Add(firstCell);
        }

        presenter.Children.Add(firstCellGrid);
        presenter.Children.AddRange(cells.Skip(1));
        return presenter;
    });

    private IDataTemplate CreateNestedItemTemplate() => new FuncDataTemplate<object>(BuildNestedItem);

    /// <summary>
    /// The 40-pixel left margin on the first cell sets child rows apart from their group row.
    /// </summary>
    private Control BuildNestedItem(object data, INameScope scope)
    {
        var presenter = new DataTableCellsPresenter();
        var cells = CreateCellContainers().ToList();
        if (cells.FirstOrDefault() is { } firstCell)
            firstCell.Margin = new Thickness(40, 0, 0, 0);
        presenter.Children.AddRange(cells);
        return presenter;
    }

    /// <summary>
    /// Clearing first means a rebuild after a columns change replaces the row templates instead of
    /// stacking them.
    /// </summary>
    private void AddDefaultListBoxTemplates()
    {
        _listBox.DataTemplates.Clear();
        AddRowContainerTemplates(this);
    }

    /// <summary>
    /// Cleared before copying so repeated template application does not duplicate entries.
    /// </summary>
    private void AddAlternateListBoxTemplates()
    {
        _listBox.AlternateTemplates.Clear();
        _listBox.AlternateTemplates.AddRange(_alternateTemplates);
    }

    /// <summary>
    /// The template is built for the core object; when it returns null, an empty Control stands in,
    /// and the container is then bound to the core item.
    /// </summary>
    private Control CreateItemContainer(ItemData item, INameScope scope)
    {
        var container = ItemTemplate.Build(item.CoreItem) ?? new Control();
        return BindContainerToCoreItem(container, this, item);
    }

    /// <summary>
    /// The container's DataContext is the core object, so bindings in the group template see the
    /// item, not its wrapper.
    /// </summary>
    private Control CreateGroupItemContainer(GroupItemData item, INameScope scope)
    {
        var container = GroupItemTemplate.Build(item.CoreItem) ?? new Control();
        container.DataContext = item.CoreItem;
        return container;
    }

    /// <summary>
    /// Like group rows, child rows get the core object as DataContext.
    /// </summary>
    private Control CreateNestedItemContainer(NestedItemData item, INameScope scope)
    {
        var container = NestedItemTemplate.Build(item.CoreItem) ?? new Control();
        container.DataContext = item.CoreItem;
        return container;
    }
    #endregion

    #region Items
    /// <summary>
    /// Detaches from the old source and its items before attaching to the new one, so old items
    /// cannot change the new rows.
    /// </summary>
    private void HandleNewSourceCollection(object newValue, object oldValue)
    {
        if (oldValue is INotifyCollectionChanged oldObservable)
            oldObservable.CollectionChanged -= SourceCollectionChanged;
        if (oldValue is System.Collections.IEnumerable oldItems)
            foreach (object oldItem in oldItems)
                ReleaseDataItem(oldItem);
        if (newValue is INotifyCollectionChanged newObservable)
            newObservable.CollectionChanged += SourceCollectionChanged;

        RebuildDataItems(newValue as System.Collections.IEnumerable);
    }

    /// <summary>
    /// A null source is treated as empty; a new view is made and filtered and sorted before the
    /// list box gets it, and the selection is pushed again because all wrappers are new.
    /// </summary>
    private void RebuildDataItems(System.Collections.IEnumerable items)
    {
        DataItems = new ObservableCollection<BaseItem>(CreateDataItems(items ?? Array.Empty<object>()));
        ProcessedItems = new DataGridCollectionView(DataItems);
        UpdateFiltering(false);
        UpdateSorting();
        if (_listBox != null)
        {
            _listBox.ItemsSource = ProcessedItems;
            UpdateCoreCollectionSingleSelection();
            UpdateCoreCollectionMultiSelection();
        }
    }

    /// <summary>
    /// For example, [A expanded with children x and y, B] gives [group A, nested x, nested y, item
    /// B]; a collapsed group adds only its group row. Only top-level items are passed to
    /// ObserveDataItem.
    /// </summary>
    private List<BaseItem> CreateDataItems(System.Collections.IEnumerable source)
    {
        var list = new List<BaseItem>();
        foreach (object item in source)
        {
            if (item is IExpandable expandable)
            {
                var group = new GroupItemData(expandable);
                list.Add(group);
                expandable.IsExpandedChanged += IsExpandedChanged;
                expandable.ChildrenChanged += ChildrenCollectionChanged;
                if (expandable.IsExpanded && expandable.Children != null)
                    list.AddRange(expandable.Children.Cast<object>().Select(child => new NestedItemData(child, group)));
            }
            else
            {
                list.Add(new ItemData(item));
            }

            ObserveDataItem(item);
        }

        return list;
    }

    /// <summary>
    /// Adds are appended at the end of DataItems whatever the starting index; removals remove rows;
    /// every other action releases all items and rebuilds.
    /// </summary>
    private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add when e.NewItems != null:
                foreach (BaseItem item in CreateDataItems(e.NewItems))
                    DataItems.Add(item);
                break;
            case NotifyCollectionChangedAction.Remove when e.OldItems != null:
                RemoveDataItems(e.OldItems);
                break;
            default:
                // Handlers are released before the rebuild, so items that are still present are
                // not subscribed twice.
                foreach (BaseItem item in DataItems)
                    ReleaseDataItem(item.CoreItem);
                RebuildDataItems(ItemsSource);
                break;
        }
    }

    /// <summary>
    /// Removal matches rows by Equals, so a freshly made ItemData finds its row only through
    /// ItemData's own equality.
    /// </summary>
    private void RemoveDataItems(System.Collections.IList items)
    {
        foreach (object item in items)
        {
            if (item is IExpandable expandable)
                RemoveExpandableRows(expandable, this);
            else
                DataItems.Remove(new ItemData(item));
            UnobserveDataItem(item);
        }
    }

    /// <summary>
    /// Removes both expand handlers from groups before the common unobserve step, so a released
    /// group no longer changes the rows.
    /// </summary>
    private void ReleaseDataItem(object item)
    {
        if (item is IExpandable expandable)
        {
            expandable.IsExpandedChanged -= IsExpandedChanged;
            expandable.ChildrenChanged -= ChildrenCollectionChanged;
        }

        UnobserveDataItem(item);
    }

    /// <summary>
    /// Expanding inserts the child rows after the group; collapsing removes them.
    /// </summary>
    private void IsExpandedChanged(object sender, EventArgs e)
    {
        if (sender is not IExpandable expandable)
            return;
        if (expandable.IsExpanded)
            AddChildrenOf(expandable);
        else
            RemoveChildItemsOf(expandable);
    }

    /// <summary>
    /// The children are copied to a list first; position 0 means directly after the group row.
    /// </summary>
    private void AddChildrenOf(IExpandable expandable) =>
        AddChildrenFor(expandable, expandable.Children?.Cast<object>().ToList() ?? new List<object>(), 0);

    private void AddChildrenFor(IExpandable expandable, System.Collections.IList children, int position)
    {
        var group = new GroupItemData(expandable);
        // If the group is not found, IndexOf gives -1, so with position 0 the index is 0 and
        // nothing is inserted; a group at 4 with position 2 inserts from 7.
        int index = DataItems.IndexOf(group) + 1 + Math.Max(position, 0);
        if (index <= 0)
            return;
        foreach (object child in children)
            DataItems.Insert(Math.Min(index++, DataItems.Count), new NestedItemData(child, group));
    }

    /// <summary>
    /// Removes the run of nested rows right after the group; for [G1, n, n, G2, n], collapsing G1
    /// removes only the first two nested rows.
    /// </summary>
    private void RemoveChildItemsOf(IExpandable expandable)
    {
        int index = DataItems.IndexOf(new GroupItemData(expandable)) + 1;
        if (index <= 0)
            return;
        while (index < DataItems.Count && DataItems[index] is NestedItemData)
            DataItems.RemoveAt(index);
    }

    /// <summary>
    /// The refresh is posted to Dispatcher.UIThread, so it runs later on the UI thread, not inside
    /// the call that raised the change.
    /// </summary>
    private void DataItemPropertyChanged(object sender, PropertyChangedEventArgs e) =>
        Dispatcher.UIThread.Post(() => RefreshAfterItemChange(e));

    /// <summary>
    /// A changed value that a column sorts or filters by moves or hides the row, so the view is
    /// processed again; the selection is kept.
    /// </summary>
    private void RefreshAfterItemChange(PropertyChangedEventArgs e)
    {
        // For example, with columns sorted by Name and filtered by Age, a change to Comment causes
        // no refresh.
        if (UseManualProcessing || ProcessedItems == null
            || !_columns.Any(column => column.SortingMemberPath == e.PropertyName || column.FilteringMemberPath == e.PropertyName))
            return;

        // With the flag off, the SelectionChanged raised by the refresh writes nothing back; the
        // selection is then pushed again from SelectedItem and SelectedItems.
        _canModifySelectionCollection = false;
        ProcessedItems.Refresh();
        UpdateCoreCollectionSingleSelection();
        UpdateCoreCollectionMultiSelection();
        _canModifySelectionCollection = true;
    }
    #endregion

    #region Filtering and sorting
    /// <summary>
    /// Before the first rebuild there is no view, so nothing is filtered.
    /// </summary>
    private void UpdateFiltering(bool initial = false)
    {
        if (ProcessedItems != null)
            FilterItems(initial);
    }

    /// <summary>
    /// Group rows and anything that is not a BaseItem are always kept, so a group stays visible
    /// even when all its children are filtered out.
    /// </summary>
    private bool InvokeFilterDefinition(object item)
    {
        if (item is not BaseItem { CoreItem: var coreItem } || item is GroupItemData)
            return true;

        // Keys use FilteringMemberPath or, failing that, SortingMemberPath; two filtered columns
        // with the same key make ToDictionary throw.
        var filters = _columns.Where(column => column.HasFilter)
            .ToDictionary(column => column.FilteringMemberPath ?? column.SortingMemberPath, column => column.Filter);
        return (FilterDelegate ?? FilterManager.DefaultFilterDelegate)(filters, coreItem);
    }

    /// <summary>
    /// Sort descriptions are cleared and set again within DeferRefresh, so the view refreshes once
    /// when the block ends.
    /// </summary>
    private void UpdateSorting()
    {
        if (ProcessedItems == null)
            return;

        using (ProcessedItems.DeferRefresh())
        {
            ProcessedItems.SortDescriptions.Clear();
            int index = SortingIndex;
            // Sorting is applied only for an in-range index when a member path, a converter or
            // SortingDelegate can supply an order; SortingIndex 2 with two columns leaves the view
            // unsorted.
            if (index >= 0 && index < _columns.Count
                && (ResolveMemberPathFromIndex(index) != null || _columns[index].SortingMemberPathConverter != null || SortingDelegate != null))
                SetDefaultSorting(SortingDirection, index);
        }
    }
    #endregion

    #region Selection
    /// <summary>
    /// None and Single both map to single selection; None is then enforced in
    /// CoreCollectionSelectionChanged.
    /// </summary>
    private void HandleCoreCollectionSelectionMode()
    {
        if (_listBox == null)
            return;
        _listBox.SelectionMode = SelectionMode == DataTableSelectionMode.Multiple
            ? Avalonia.Controls.SelectionMode.Multiple
            : Avalonia.Controls.SelectionMode.Single;
    }

    /// <summary>
    /// Group rows never match, so a group cannot become the selected item.
    /// </summary>
    private bool IsSelectedItemMatch(BaseItem item) => item is not GroupItemData && Equals(item.CoreItem, SelectedItem);

    private void UpdateCoreCollectionSingleSelection()
    {
        if (_listBox == null || ProcessedItems == null)
            return;
        // A null SelectedItem clears the selection; an item that is filtered out finds no row,
        // which clears it too.
        _listBox.SelectedItem = SelectedItem == null ? null : ProcessedItems.Cast<BaseItem>().FirstOrDefault(IsSelectedItemMatch);
    }

    /// <summary>
    /// Skipped in Single mode; the flag is saved and restored, not set to true, so a caller that
    /// switched it off keeps it off.
    /// </summary>
    private void UpdateCoreCollectionMultiSelection()
    {
        if (_listBox?.SelectedItems == null || ProcessedItems == null || SelectedItems == null
            || SelectionMode == DataTableSelectionMode.Single)
            return;

        bool canModify = _canModifySelectionCollection;
        _canModifySelectionCollection = false;
        _listBox.SelectedItems.Clear();
        // Only rows in the view are selected, in view order, and group rows are left out.
        foreach (BaseItem row in ProcessedItems.Cast<BaseItem>().Where(row => row is not GroupItemData && SelectedItems.Contains(row.CoreItem)))
            _listBox.SelectedItems.Add(row);
        _canModifySelectionCollection = canModify;
    }

    /// <summary>
    /// In None mode any selection is undone at once and nothing is written back.
    /// </summary>
    private void CoreCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SelectionMode == DataTableSelectionMode.None && _listBox.SelectedItem != null)
        {
            _listBox.SelectedItem = null;
            return;
        }

        // Changes made by the control itself are ignored, so they do not echo back to the bound
        // properties.
        if (!_canModifySelectionCollection)
            return;
        AssignSelectedItems();
    }

    /// <summary>
    /// SelectedItem becomes the core object of the list box's row, or null for no row or a group
    /// row.
    /// </summary>
    private void AssignSelectedItems()
    {
        SelectedItem = (_listBox.SelectedItem as BaseItem) is { } row and not GroupItemData ? row.CoreItem : null;
        if (SelectedItems == null || SelectionMode == DataTableSelectionMode.Single)
            return;

        // Its first result is compared against SelectedItems to find what to remove and add.
        ReadListBoxSelection(out var selectedItems, out _, this);
        _canModifySelectionCollection = false;
        // The list is edited in place: a snapshot is removed from, so enumeration survives, and
        // the flag stops SelectedItemsCollectionChanged from reacting to these edits.
        foreach (object item in SelectedItems.Cast<object>().Where(item => !selectedItems.Contains(item)).ToList())
            SelectedItems.Remove(item);
        foreach (object item in selectedItems.Where(item => !SelectedItems.Contains(item)))
            SelectedItems.Add(item);
        _canModifySelectionCollection = true;
    }

    /// <summary>
    /// Outside changes to the bound list are pushed into the list box; changes made by the control
    /// are skipped through the flag.
    /// </summary>
    private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (_canModifySelectionCollection)
            UpdateCoreCollectionMultiSelection();
    }
    #endregion
}
