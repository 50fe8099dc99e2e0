/*
 * Describes one column of a DataTable. Its styled properties carry the title, templates, width
 * limits, filter value and sorting and filtering paths, and the column builds the header and cell
 * controls the table shows. The table calls AttachToTable; from then on the column mirrors the
 * table's DataContext and keeps IsSorted in step with the table's SortingIndex through the table's
 * PropertyChanged event, until DetachFromTable unhooks it. Once the header control has loaded, a
 * click on its button named PART_ColumnHeaderButton writes a new SortingIndex and SortingDirection
 * back to the table. Hiding the column hides its header container and, for inner columns, records
 * the width the column last had.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;
using System.ComponentModel;
using System.Linq;
namespace TelbeVo.Controls.Common.DataTable
{
    public partial class DataTableColumn : StyledElement
    {
        /// <summary>
        /// Set by AttachToTable and cleared by DetachFromTable; while it is null the column belongs
        /// to no table and header clicks do nothing.
        /// </summary>
        private DataTable _parentTable;
        /// <summary>
        /// Holds the container from the latest CreateHeaderControl call only; ActualWidth, the
        /// visibility sync and the sort button wiring all go through it.
        /// </summary>
        private ContentPresenter _headerContainer;
        private bool _isSorted;
        /// <summary>
        /// The column's position in the table's Columns, taken once at attach time and not
        /// recomputed in this class; a column missing from that list gets -1.
        /// </summary>
        private int? _index;
        private double _lastVisibleWidth;

        /// <summary>
        /// Registered with a getter only, so outside code can read and observe IsSorted but not set
        /// it; the private setter raises the change through SetAndRaise.
        /// </summary>
        public static readonly DirectProperty<DataTableColumn, bool> IsSortedProperty = AvaloniaProperty.RegisterDirect<DataTableColumn, bool>(
            nameof(IsSorted), o => o.IsSorted);
        public static readonly StyledProperty<string> KeyProperty =
            AvaloniaProperty.Register<DataTableColumn, string>(nameof(Key));

        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<DataTableColumn, string>(nameof(Title));

        public static readonly StyledProperty<string> ToolTipProperty =
            AvaloniaProperty.Register<DataTableColumn, string>(nameof(ToolTip));

        public static readonly StyledProperty<IDataTemplate> CellTemplateProperty =
            AvaloniaProperty.Register<DataTableColumn, IDataTemplate>(nameof(CellTemplate));

        public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty =
            AvaloniaProperty.Register<DataTableColumn, IDataTemplate>(nameof(HeaderTemplate));

        public static readonly StyledProperty<GridLength> WidthProperty =
            AvaloniaProperty.Register<DataTableColumn, GridLength>(
                nameof(Width));

        public static readonly StyledProperty<double> MaxWidthProperty =
            AvaloniaProperty.Register<DataTableColumn, double>(
                nameof(MaxWidth), double.PositiveInfinity);

        public static readonly StyledProperty<double> MinWidthProperty =
            AvaloniaProperty.Register<DataTableColumn, double>(
                nameof(MinWidth), 1);

        public static readonly StyledProperty<bool> IsFilterVisibleProperty =
            AvaloniaProperty.Register<DataTableColumn, bool>(nameof(IsFilterVisible), true);

        public static readonly StyledProperty<bool> IsEnabledProperty =
            AvaloniaProperty.Register<DataTableColumn, bool>(nameof(IsEnabledProperty), true);

        /// <summary>
        /// Binds two-way by default, so a filter editor bound to it writes its value back to the
        /// source without naming a mode.
        /// </summary>
        public static readonly StyledProperty<object> FilterProperty =
            AvaloniaProperty.Register<DataTableColumn, object>(nameof(Filter), defaultBindingMode: BindingMode.TwoWay);

        public static readonly StyledProperty<string> SortingMemberPathProperty =
            AvaloniaProperty.Register<DataTableColumn, string>(nameof(SortingMemberPath));

        public static readonly StyledProperty<IValueConverter>
            SortingMemberPathConverterProperty =
                AvaloniaProperty.Register<DataTableColumn, IValueConverter>(nameof(SortingMemberPathConverter));

        public static readonly StyledProperty<string> FilteringMemberPathProperty =
            AvaloniaProperty.Register<DataTableColumn, string>(nameof(FilteringMemberPath));

        public static readonly StyledProperty<IValueConverter>
            FilteringMemberPathConverterProperty =
                AvaloniaProperty.Register<DataTableColumn, IValueConverter>(nameof(FilteringMemberPathConverter));

        public static readonly StyledProperty<bool> IsVisibleProperty =
            AvaloniaProperty.Register<DataTableColumn, bool>(nameof(IsVisible), true);

        internal void AttachToTable(DataTable table)
        {
            // Attaching twice without a detach throws, which also keeps the PropertyChanged
            // handler from being added twice.
            ThrowIfColumnAlreadyHasParent();

            _parentTable = table;

            // The column must already be in table.Columns; IsSorted then starts true when the
            // table already sorts by this position.
            _index = _parentTable.Columns.IndexOf(this);
            IsSorted = _parentTable.SortingIndex == _index;

            // Only the current DataContext is copied here; later changes arrive through
            // ParentTablePropertyChanged.
            DataContext = _parentTable.DataContext;

            _parentTable.PropertyChanged += ParentTablePropertyChanged;
        }

        private void ThrowIfColumnAlreadyHasParent()
        {
            if (_parentTable != null)
                throw new InvalidOperationException("The column already belongs to a table.");
        }

        internal void DetachFromTable()
        {
            if (_parentTable == null)
                return;

            _parentTable.PropertyChanged -= ParentTablePropertyChanged;

            // Clearing drops the local value copied from the table instead of pinning it to null,
            // so another value source, if any, applies again.
            ClearValue(DataContextProperty);

            _parentTable = null;
        }

        public Control CreateHeaderControl(IDataTemplate defaultHeaderTemplate)
        {
            _headerContainer = new();

            // Work that needs the built visual tree, such as finding the sort button, waits for
            // the Loaded event.
            _headerContainer.Loaded += HeaderAttached;

            // The template is built without data and binds against the column itself from the
            // start (the presenter would hand it the table's data until HeaderAttached ran). When
            // both templates are null, the header is empty.
            var header = (HeaderTemplate ?? defaultHeaderTemplate)?.Build(null);
            if (header != null)
                header.DataContext = this;
            _headerContainer.Content = header;

            return _headerContainer;
        }

        void ParentTablePropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {
            // Only an int new value updates IsSorted; any other value, such as null, leaves it as
            // it was.
            if (e.Property == DataTable.SortingIndexProperty && e.NewValue is int sortIndex)
            {
                IsSorted = sortIndex == _index;
            }
            else if (e.Property == DataContextProperty)
                DataContext = e.NewValue;
        }

        void HeaderAttached(object? sender, RoutedEventArgs e)
        {
            _headerContainer.DataContext = this;

            // Copies a visibility value set before the header existed; later changes reach the
            // container through OnPropertyChanged.
            _headerContainer.IsVisible = IsVisible;

            var btn = _headerContainer
                .GetVisualDescendants()
                .OfType<Button>()
                .FirstOrDefault(b => b.Name == "PART_ColumnHeaderButton");

            if (btn != null)
            {
                // Removing first keeps a single handler when Loaded fires again, for example after
                // the header leaves and re-enters the visual tree.
                btn.Click -= HandleSortingInvoked;
                btn.Click += HandleSortingInvoked;
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property == IsVisibleProperty && _headerContainer != null)
            {
                if (e.NewValue is bool isVisible && !isVisible)
                {
                    // Before hiding, the table's current width for this column is saved, but only
                    // for an inner column: with four entries in ColumnsWidth, indices 1 and 2 are
                    // saved, while 0 and 3 keep the earlier value.
                    int index = _parentTable?.Columns.IndexOf(this) ?? -1;

                    if (index > 0 && index < _parentTable?.ColumnsWidth.Count - 1)
                        _lastVisibleWidth = _parentTable?.ColumnsWidth[index] ?? 0;
                }

                _headerContainer.IsVisible = e.NewValue is bool @bool && @bool;
            }

            base.OnPropertyChanged(e);
        }

        void HandleSortingInvoked(object? sender, RoutedEventArgs e)
        {
            // A column with neither a sorting path nor a converter ignores header clicks.
            if (SortingMemberPath == null && SortingMemberPathConverter == null)
                return;

            if (_parentTable == null || _index is not int index)
                return;

            // Clicking the column already sorted flips the direction, so Ascending becomes
            // Descending; clicking any other column starts it at Ascending. In both branches the
            // direction is written before SortingIndex is assigned.
            if (_parentTable.SortingIndex == index)
            {
                _parentTable.SortingDirection =
                    _parentTable.SortingDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                // The index is assigned its current value again; the direction change above is
                // what differs in this branch.
                _parentTable.SortingIndex = index;
            }
            else
            {
                _parentTable.SortingDirection = ListSortDirection.Ascending;
                _parentTable.SortingIndex = index;
            }
        }
        #region Public Properties
        /// <summary>
        /// The width saved by OnPropertyChanged when the column was last hidden; it stays 0 until
        /// one is saved.
        /// </summary>
        public double LastVisibleWidth => _lastVisibleWidth;

        /// <summary>
        /// The column filters the rows while its filter is shown and holds a value.
        /// </summary>
        public bool HasFilter => IsFilterVisible && Filter is not null and not "";

        /// <summary>
        /// Reads the rendered width of the header container; it is 0 before CreateHeaderControl has
        /// run.
        /// </summary>
        public double ActualWidth => _headerContainer?.Bounds.Width ?? 0;

        public bool IsSorted
        {
            get => _isSorted;
            private set => SetAndRaise(IsSortedProperty, ref _isSorted, value);
        }

        public string Key
        {
            get => GetValue(KeyProperty);
            set => SetValue(KeyProperty, value);
        }

        public string Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsFilterVisible
        {
            get => GetValue(IsFilterVisibleProperty);
            set => SetValue(IsFilterVisibleProperty, value);
        }

        public bool IsEnabled
        {
            get => GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public string ToolTip
        {
            get => GetValue(ToolTipProperty);
            set => SetValue(ToolTipProperty, value);
        }

        public IDataTemplate CellTemplate
        {
            get => GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        public IDataTemplate HeaderTemplate
        {
            get => GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public GridLength Width
        {
            get => GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double MaxWidth
        {
            get => GetValue(MaxWidthProperty);
            set => SetValue(MaxWidthProperty, value);
        }

        public double MinWidth
        {
            get => GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }

        public object Filter
        {
            get => GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        public string SortingMemberPath
        {
            get => GetValue(SortingMemberPathProperty);
            set => SetValue(SortingMemberPathProperty, value);
        }

        public IValueConverter SortingMemberPathConverter
        {
            get => GetValue(SortingMemberPathConverterProperty);
            set => SetValue(SortingMemberPathConverterProperty, value);
        }

        public string FilteringMemberPath
        {
            get => GetValue(FilteringMemberPathProperty);
            set => SetValue(FilteringMemberPathProperty, value);
        }

        public IValueConverter FilteringMemberPathConverter
        {
            get => GetValue(FilteringMemberPathConverterProperty);
            set => SetValue(FilteringMemberPathConverterProperty, value);
        }

        public bool IsVisible
        {
            get => GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
        #endregion
        /// <summary>
        /// Like the header, the cell template is built without data; the DataTableCellContainer
        /// receives the column and holds the built content, or null when no CellTemplate is set.
        /// </summary>
        public Control CreateCellTemplateControl() =>
            new DataTableCellContainer(this)
            {
                Content = CellTemplate?.Build(null)
            };
    }
}
