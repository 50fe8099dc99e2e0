/*
 * Lays out one row's cells as the columns of a Grid, sizes those columns from the ancestor
 * DataTable's ColumnsWidth, and can insert a resize grip at each column boundary. Attaching
 * subscribes to the DataTable's property changes and to the enclosing ListBoxItem's layout and
 * class changes, and detaching removes those handlers. Each change to Children assigns Grid.Column
 * indexes in order and rebuilds the grips, with a flag so the grips' own insertion and removal
 * don't start another rebuild. Dragging a grip forwards its horizontal delta to the DataTable, and
 * the container's :selected class is copied as DataTableSelected onto the visual descendants.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.DataTable
{
    /// <summary>
    /// HorizontalAlignment="Stretch" is necessary
    /// </summary>
    public class DataTableCellsPresenter : Grid
    {
        /// <summary>
        /// This is read only inside ChildrenChanged, so changing it has no effect on grips until
        /// Children next changes.
        /// </summary>
        public static readonly StyledProperty<bool> ShowGripProperty =
            AvaloniaProperty.Register<DataTableCellsPresenter, bool>(nameof(ShowGrip));

        /// <summary>
        /// When true, pointer presses are marked handled after base processing, so handlers further
        /// up that skip handled events, such as row selection, don't see them.
        /// </summary>
        public static readonly StyledProperty<bool> IgnoreSelectionProperty =
            AvaloniaProperty.Register<DataTableCellsPresenter, bool>(nameof(IgnoreSelection));

        /// <summary>
        /// Set while this presenter adds or removes its own grips, so the ChildrenChanged calls
        /// those edits raise return at once instead of rebuilding.
        /// </summary>
        private bool _ignoreNewChild;
        private DataTable _parentDataTable;
        private Control _parentContainer;

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Ancestors can only be found once the presenter is in the visual tree; either field
            // stays null when no DataTable or ListBoxItem encloses it.
            _parentDataTable = this.FindAncestorOfType<DataTable>();

            if (_parentDataTable != null)
            {
                _parentDataTable.PropertyChanged += DataTablePropertyChanged;
            }

            _parentContainer = this.FindAncestorOfType<ListBoxItem>();
            if (_parentContainer != null)
            {
                _parentContainer.LayoutUpdated += ParentContainerLayoutUpdated;

                _parentContainer.Classes.CollectionChanged += ParentContainerClassesChanged;
            }

            UpdateColumnsWidth();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);

            if (_parentDataTable != null)
            {
                _parentDataTable.PropertyChanged -= DataTablePropertyChanged;
            }

            if (_parentContainer != null)
            {
                _parentContainer.LayoutUpdated -= ParentContainerLayoutUpdated;

                _parentContainer.Classes.CollectionChanged -= ParentContainerClassesChanged;
            }
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            if (IgnoreSelection)
            {
                e.Handled = true;
            }
        }

        protected override void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.ChildrenChanged(sender, e);

            if (_ignoreNewChild)
            {
                return;
            }

            // Old grips are removed first so the loop below sees only cells; the flag keeps each
            // removal from re-entering this method.
            var oldGrips = Children.OfType<DataTableGrip>().ToList();
            if (oldGrips.Count > 0)
            {
                _ignoreNewChild = true;
                foreach (var grip in oldGrips)
                {
                    grip.DragDelta -= GripDragged;
                    Children.Remove(grip);
                }
                _ignoreNewChild = false;
            }

            // The count is taken before any grip is added, and grips are appended at the end, so
            // the loop never visits them. For cells with spans 1, 2, 1 the columns become 0, 1, 3,
            // with grips at column 0 span 1 and column 1 span 2.
            int startColumn = 0;
            int count = Children.Count;
            for (int index = 0; index < count; index++)
            {
                int span = 1;
                AvaloniaObject child = Children[index];

                if (child != null)
                {
                    span = child.GetValue(ColumnSpanProperty);
                    child.SetValue(ColumnProperty, startColumn);
                }

                // The last cell gets no grip, since there is no boundary after it.
                if (ShowGrip && index < count - 1)
                {
                    AddDraggingGrip(startColumn, span);
                }

                startColumn += span;
            }

            // Grips removed here return early, so this only unhooks grips that other code removed
            // or replaced.
            CleanUpPreviousGrips(e);
        }

        private void CleanUpPreviousGrips(NotifyCollectionChangedEventArgs args)
        {
            if ((args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Replace)
                && args.OldItems != null)
            {
                foreach (var grip in args.OldItems.OfType<DataTableGrip>())
                    grip.DragDelta -= GripDragged;
            }
        }

        private void AddDraggingGrip(int startColumn, int span)
        {
            _ignoreNewChild = true;
            // A 6-pixel grip aligned right with a -3 right margin sits centred on the right edge
            // of its cell's span, overlapping the next column.
            var splitter = new DataTableGrip(startColumn)
            {
                Width = 6,
                Background = Brushes.Transparent,
                Margin = new Thickness(0, 0, -3, 0),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            splitter.DragDelta += GripDragged;
            splitter.SetValue(ColumnProperty, startColumn);
            splitter.SetValue(ColumnSpanProperty, span);
            Children.Add(splitter);
            _ignoreNewChild = false;
        }

        private void DataTablePropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            // A width change rebuilds the column definitions and refreshes grip visibility.
            if (e.Property == DataTable.ColumnsWidthProperty)
            {
                UpdateColumnsWidth();
                UpdateGrips();
            }
        }

        public bool ShowGrip
        {
            get => GetValue(ShowGripProperty);
            set => SetValue(ShowGripProperty, value);
        }

        public bool IgnoreSelection
        {
            get => GetValue(IgnoreSelectionProperty);
            set => SetValue(IgnoreSelectionProperty, value);
        }

        private void UpdateColumnsWidth()
        {
            var columns = _parentDataTable?.ColumnsWidth;
            // A missing or empty width list leaves the current ColumnDefinitions as they are.
            if (columns == null || !columns.Any())
            {
                return;
            }

            var columnDefinitions = new ColumnDefinitions();
            // NaN becomes a star column that shares the remaining space; any other value is a
            // fixed pixel width, so [100, NaN, 50] gives 100px, *, 50px.
            foreach (ColumnDefinition columnDefinition in columns.Select(column =>
                         double.IsNaN(column) ? new ColumnDefinition(GridLength.Star) : new ColumnDefinition(new GridLength(column))))
            {
                columnDefinitions.Add(columnDefinition);
            }
            ColumnDefinitions = columnDefinitions;
        }

        private void GripDragged(object sender, VectorEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            var grip = (DataTableGrip) sender;
            // The grip's Index is the start column of the cell on its left, passed with the
            // horizontal drag offset.
            _parentDataTable?.ApplyDraggingDelta(grip.Index, (e).Vector.X);
        }

        private void UpdateGrips()
        {
            if (_parentDataTable == null)
            {
                return;
            }

            this.Children.OfType<DataTableGrip>().ToList().ForEach(grip =>
            {
                // A grip is hidden whenever the DataTable column at its Index is hidden.
                grip.IsVisible = _parentDataTable.Columns[grip.Index].IsVisible;
            });
        }

        private void ParentContainerClassesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ApplyStyleClasses();
        }

        private void ParentContainerLayoutUpdated(object sender, System.EventArgs e)
        {
            // Running again after layout also marks descendants created since the last class
            // change.
            ApplyStyleClasses();
        }

        private void ApplyStyleClasses()
        {
            if (_parentContainer == null)
            {
                return;
            }

            // if our parent container is selected then our descendants should be too
            var selected = _parentContainer.Classes.Contains(":selected");

            var descendants = this.GetVisualDescendants().Cast<Control>();

            foreach (var styledElement in descendants)
            {
                if (selected)
                {
                    styledElement?.Classes.Add("DataTableSelected");
                }
                else
                {
                    styledElement?.Classes.Remove("DataTableSelected");
                }
            }
        }
    }
}
