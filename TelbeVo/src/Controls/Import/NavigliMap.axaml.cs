using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TelbeVo.Controls.Import
{
    /// <summary>
    /// Control that displays origin items on the left, target items on the right, and
    /// mappings between them via a lines displayed in the middle
    /// </summary>
    public partial class NavigliMap : UserControl
    {
        private static readonly double _maxItemsColumnWidth = double.PositiveInfinity;
        private static readonly double _minItemsColumnWidth = 200;
        /// <summary>
        /// Set when a redraw is posted and cleared as soon as that redraw starts. Requests that
        /// arrive while one is queued collapse into a single update, and a request made during the
        /// update queues a fresh one.
        /// </summary>
        private volatile bool _enqueuedConnectionLinesUpdate;

        // effective click handling should only be done in-case the click wasn't a drag event
        // this is needed to support uo of non-left mouse-buttons
        // classic mouse-down/up event's click won't be triggered anymore with this approach
        private bool _isPerfomingClick;
        private bool _isHoldingClick;
        private PointerPressedEventArgs _performingClickArgs;

        // Indicates if a mapping is being created (without defining it from the mapping item)
        private PendingConnection _pendingConnection;

        // Currently selected mapping item
        private NavigliMapItem _selectedOriginItem;

        private NavigliMapItem _selectedTargetItem;

        /// <summary>
        ///     Defines the <see cref="OriginItemsSelectionMode" /> property.
        /// </summary>
        public static readonly StyledProperty<SelectionMode> OriginItemsSelectionModeProperty =
            AvaloniaProperty.Register<NavigliMap, SelectionMode>(
                nameof(OriginItemsSelectionMode));

        /// <summary>
        ///     Defines the <see cref="TargetItemsSelectionMode" /> property.
        /// </summary>
        public static readonly StyledProperty<SelectionMode> TargetItemsSelectionModeProperty =
            AvaloniaProperty.Register<NavigliMap, SelectionMode>(
                nameof(TargetItemsSelectionMode));

        /// <summary>
        ///     Defines the <see cref="SelectedOriginItem" /> property.
        /// </summary>
        public static readonly StyledProperty<object> SelectedOriginItemProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(SelectedOriginItem), null,
                inherits: false, BindingMode.TwoWay);

        /// <summary>
        ///     Defines the <see cref="SelectedTargetItem" /> property.
        /// </summary>
        public static readonly StyledProperty<object> SelectedTargetItemProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(SelectedTargetItem), null,
                inherits: false, BindingMode.TwoWay);

        /// <summary>
        ///     Defines the <see cref="SelectedOriginItems" /> property.
        /// </summary>
        public static readonly StyledProperty<IList> SelectedOriginItemsProperty =
            AvaloniaProperty.Register<NavigliMap, IList>(nameof(SelectedOriginItems),
                null,
                inherits: false);

        /// <summary>
        ///     Defines the <see cref="SelectedTargetItems" /> property.
        /// </summary>
        public static readonly StyledProperty<IList> SelectedTargetItemsProperty =
            AvaloniaProperty.Register<NavigliMap, IList>(nameof(SelectedTargetItems),
                null,
                inherits: false);

        /// <summary>
        /// Property for exposing and setting the center offset between the 2 columns
        /// </summary>
        public static readonly StyledProperty<double> CenterOffsetProperty =
            AvaloniaProperty.Register<NavigliMap, double>(nameof(CenterOffset));

        /// <summary>
        /// Property for exposing and setting the max width of origin port elements
        /// </summary>
        public static readonly StyledProperty<double> OriginPortMaxWidthProperty =
            AvaloniaProperty.Register<NavigliMap, double>(nameof(OriginPortMaxWidth));

        /// <summary>
        /// Property for exposing and setting the max width of target port elements
        /// </summary>
        public static readonly StyledProperty<double> TargetPortMaxWidthProperty =
            AvaloniaProperty.Register<NavigliMap, double>(nameof(TargetPortMaxWidth));


        /// <summary>
        /// Property for exposing and setting the bezier offset and extent
        /// </summary>
        public static readonly StyledProperty<double> BezierOffsetProperty =
            AvaloniaProperty.Register<NavigliMap, double>(nameof(BezierOffset));

        /// <summary>
        /// Property for exposing and setting the dragging flag
        /// </summary>
        public static readonly StyledProperty<bool> IsDraggingProperty =
            AvaloniaProperty.Register<NavigliMap, bool>(nameof(IsDragging));

        /// <summary>
        ///     Defines the <see cref="OriginItemsSource" /> property.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> OriginItemsSourceProperty =
            AvaloniaProperty.Register<NavigliMap, IEnumerable>(nameof(OriginItemsSource));

        /// <summary>
        ///     Defines the <see cref="TargetItemsSource" /> property.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> TargetItemsSourceProperty =
            AvaloniaProperty.Register<NavigliMap, IEnumerable>(nameof(TargetItemsSource));

        /// <summary>
        ///     Defines the <see cref="Mapping" /> property.
        /// </summary>
        public static readonly StyledProperty<IEnumerable> MappingsProperty =
            AvaloniaProperty.Register<NavigliMap, IEnumerable>(nameof(Mapping));

        /// <summary>
        ///     Defines the <see cref="OriginItemTemplate" /> property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate> OriginItemTemplateProperty =
            AvaloniaProperty.Register<NavigliMap, IDataTemplate>(
                nameof(OriginItemTemplate));

        /// <summary>
        ///     Defines the <see cref="OriginItemTemplates" /> property.
        /// </summary>
        public static readonly StyledProperty<DataTemplates> OriginItemTemplatesProperty =
            AvaloniaProperty.Register<NavigliMap, DataTemplates>(
                nameof(OriginItemTemplates));

        /// <summary>
        ///     Defines the <see cref="TargetItemTemplate" /> property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate> TargetItemTemplateProperty =
            AvaloniaProperty.Register<NavigliMap, IDataTemplate>(
                nameof(TargetItemTemplate));

        /// <summary>
        ///     Defines the <see cref="TargetItemTemplates" /> property.
        /// </summary>
        public static readonly StyledProperty<DataTemplates> TargetItemTemplatesProperty =
            AvaloniaProperty.Register<NavigliMap, DataTemplates>(
                nameof(TargetItemTemplates));

        /// <summary>
        ///     Defines the <see cref="MappingTemplate" /> property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate> MappingTemplateProperty =
            AvaloniaProperty.Register<NavigliMap, IDataTemplate>(
                nameof(MappingTemplate));

        /// <summary>
        ///     Defines the <see cref="Command" /> property.
        /// </summary>
        public static readonly StyledProperty<ICommand> CommandProperty =
            AvaloniaProperty.Register<NavigliMap, ICommand>(nameof(Command));

        /// <summary>
        ///     Defines the <see cref="AvailabilityPredicate" /> property.
        /// </summary>
        public static readonly StyledProperty<Func<object, object, bool>> AvailabilityPredicateProperty =
            AvaloniaProperty.Register<NavigliMap, Func<object, object, bool>>(nameof(AvailabilityPredicate));

        /// <summary>
        ///     Defines the <see cref="UseLegacyLayout" /> property.
        /// </summary>
        public static readonly StyledProperty<bool> UseLegacyLayoutProperty =
            AvaloniaProperty.Register<NavigliMap, bool>(nameof(UseLegacyLayout));

        /// <summary>
        ///     Defines the <see cref="CenterContent" /> property.
        /// </summary>
        public static readonly StyledProperty<object> CenterContentProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(CenterContent));

        /// <summary>
        ///     Defines the <see cref="OriginHeaderContent" /> property.
        /// </summary>
        public static readonly StyledProperty<object> OriginHeaderContentProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(OriginHeaderContent));

        /// <summary>
        ///     Defines the <see cref="TargetHeaderContent" /> property.
        /// </summary>
        public static readonly StyledProperty<object> TargetHeaderContentProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(TargetHeaderContent));

        /// <summary>
        ///     Defines the <see cref="OriginFooterContent" /> property.
        /// </summary>
        public static readonly StyledProperty<object> OriginFooterContentProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(OriginFooterContent));

        /// <summary>
        ///     Defines the <see cref="TargetFooterContent" /> property.
        /// </summary>
        public static readonly StyledProperty<object> TargetFooterContentProperty =
            AvaloniaProperty.Register<NavigliMap, object>(nameof(TargetFooterContent));

        /// <summary>
        ///     Defines the <see cref="HideMappingLines" /> property.
        /// </summary>
        public static readonly StyledProperty<bool> HideMappingLinesProperty =
            AvaloniaProperty.Register<NavigliMap, bool>(nameof(HideMappingLines));

        /// <summary>
        /// Property for exposing and setting the min width of the canvas
        /// </summary>
        public static readonly StyledProperty<double> MinCanvasWidthProperty =
            AvaloniaProperty.Register<NavigliMap, double>(nameof(MinCanvasWidth));

        /// <summary>
        /// Initialize a new instance of <see cref="NavigliMap"/> class.
        /// </summary>
        public NavigliMap()
        {
            InitializeComponent();

            // Set initial grid columns props
            xe_RootGrid.ColumnDefinitions.Clear();
            // The origin and target columns share a 9:1:9 star split with the canvas; an item
            // column is never narrower than 200.
            xe_RootGrid.ColumnDefinitions.AddRange([
                new ColumnDefinition(9, GridUnitType.Star)
                {
                    MaxWidth = _maxItemsColumnWidth,
                    MinWidth = _minItemsColumnWidth
                },
                new ColumnDefinition(1, GridUnitType.Star)
                {
                    MinWidth = MinCanvasWidth
                },
                new ColumnDefinition(9, GridUnitType.Star)
                {
                    MaxWidth = _maxItemsColumnWidth,
                    MinWidth = _minItemsColumnWidth
                },
                new ColumnDefinition(24, GridUnitType.Pixel)
            ]);

            // The inner grid gets the same four columns as the root grid, so the item columns and
            // the canvas line up across both.
            xe_Grid.ColumnDefinitions.Clear();
            xe_Grid.ColumnDefinitions.AddRange([
                new ColumnDefinition(9, GridUnitType.Star)
                {
                    MaxWidth = _maxItemsColumnWidth,
                    MinWidth = _minItemsColumnWidth
                },
                new ColumnDefinition(1, GridUnitType.Star)
                {
                    MinWidth = MinCanvasWidth
                },
                new ColumnDefinition(9, GridUnitType.Star)
                {
                    MaxWidth = _maxItemsColumnWidth,
                    MinWidth = _minItemsColumnWidth
                },
                new ColumnDefinition(24, GridUnitType.Pixel)
            ]);

            // Horizontal scrolling is disabled, so the star columns always size to the available
            // width.
            xe_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            xe_ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // The scroll viewer spans all four columns defined above. Adding or removing a column
            // needs this span kept in step.
            xe_ScrollViewer.SetValue(Grid.ColumnSpanProperty, 4);
        }

        /// <summary>
        ///     Gets or sets the selected items mode for the origin items.
        /// </summary>
        public SelectionMode OriginItemsSelectionMode
        {
            get => GetValue(OriginItemsSelectionModeProperty);
            set => SetValue(OriginItemsSelectionModeProperty, value);
        }

        /// <summary>
        ///     Gets or sets the selected items mode for the target items.
        /// </summary>
        public SelectionMode TargetItemsSelectionMode
        {
            get => GetValue(TargetItemsSelectionModeProperty);
            set => SetValue(TargetItemsSelectionModeProperty, value);
        }

        /// <summary>
        ///     Gets or sets the first selected origin item.
        /// </summary>
        public object SelectedOriginItem
        {
            get => GetValue(SelectedOriginItemProperty);
            set => SetValue(SelectedOriginItemProperty, value);
        }

        /// <summary>
        ///     Gets or sets the first selected target item.
        /// </summary>
        public object SelectedTargetItem
        {
            get => GetValue(SelectedTargetItemProperty);
            set => SetValue(SelectedTargetItemProperty, value);
        }

        /// <summary>
        ///     Gets or sets the selected origin items.
        /// </summary>
        public IList SelectedOriginItems
        {
            get => GetValue(SelectedOriginItemsProperty);
            set => SetValue(SelectedOriginItemsProperty, value);
        }

        /// <summary>
        ///     Gets or sets the selected target items.
        /// </summary>
        public IList SelectedTargetItems
        {
            get => GetValue(SelectedTargetItemsProperty);
            set => SetValue(SelectedTargetItemsProperty, value);
        }

        /// <summary>
        ///     Gets or sets the central offset value.
        /// </summary>
        public double CenterOffset
        {
            get => GetValue(CenterOffsetProperty);
            set => SetValue(CenterOffsetProperty, value);
        }

        /// <summary>
        ///     Gets or sets the max width of the origin port column.
        /// </summary>
        public double OriginPortMaxWidth
        {
            get => GetValue(OriginPortMaxWidthProperty);
            set => SetValue(OriginPortMaxWidthProperty, value);
        }

        /// <summary>
        ///     Gets or sets the max width of the target port column.
        /// </summary>
        public double TargetPortMaxWidth
        {
            get => GetValue(TargetPortMaxWidthProperty);
            set => SetValue(TargetPortMaxWidthProperty, value);
        }


        /// <summary>
        ///     Gets or sets the bezier line offset and extent.
        /// </summary>
        public double BezierOffset
        {
            get => GetValue(BezierOffsetProperty);
            set => SetValue(BezierOffsetProperty, value);
        }

        /// <summary>
        ///     Gets or sets if the mouse is currently draging a linking line
        /// </summary>
        public bool IsDragging
        {
            get => GetValue(IsDraggingProperty);
            set => SetValue(IsDraggingProperty, value);
        }

        /// <summary>
        ///     Gets or sets the origin mapping items.
        /// </summary>
        public IEnumerable OriginItemsSource
        {
            get => GetValue(OriginItemsSourceProperty);
            set => SetValue(OriginItemsSourceProperty, value);
        }

        /// <summary>
        ///     Gets or sets the target mapping items.
        /// </summary>
        public IEnumerable TargetItemsSource
        {
            get => GetValue(TargetItemsSourceProperty);
            set => SetValue(TargetItemsSourceProperty, value);
        }

        /// <summary>
        ///     Gets or sets the linking mappings.
        /// </summary>
        public IEnumerable Mapping
        {
            get => GetValue(MappingsProperty);
            set => SetValue(MappingsProperty, value);
        }

        /// <summary>
        ///     Gets or sets the origin items data template.
        /// </summary>
        public IDataTemplate OriginItemTemplate
        {
            get => GetValue(OriginItemTemplateProperty);
            set => SetValue(OriginItemTemplateProperty, value);
        }

        /// <summary>
        ///     Gets or sets the origin items data templates.
        /// </summary>
        public DataTemplates OriginItemTemplates
        {
            get => GetValue(OriginItemTemplatesProperty);
            set => SetValue(OriginItemTemplatesProperty, value);
        }

        /// <summary>
        ///     Gets or sets the target items data template.
        /// </summary>
        public IDataTemplate TargetItemTemplate
        {
            get => GetValue(TargetItemTemplateProperty);
            set => SetValue(TargetItemTemplateProperty, value);
        }

        /// <summary>
        ///     Gets or sets the target items data templates.
        /// </summary>
        public DataTemplates TargetItemTemplates
        {
            get => GetValue(TargetItemTemplatesProperty);
            set => SetValue(TargetItemTemplatesProperty, value);
        }

        /// <summary>
        ///     Gets or sets the mappings data template.
        /// </summary>
        public IDataTemplate MappingTemplate
        {
            get => GetValue(MappingTemplateProperty);
            set => SetValue(MappingTemplateProperty, value);
        }

        /// <summary>
        ///     Gets or sets the command executed when a mapping is successfully created.
        /// </summary>
        /// <returns>
        ///     The command which has been executed.
        /// </returns>
        public ICommand Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        ///     Gets or sets the predicate determining if the mapping can be done.
        /// </summary>
        public Func<object, object, bool> AvailabilityPredicate
        {
            get => GetValue(AvailabilityPredicateProperty);
            set => SetValue(AvailabilityPredicateProperty, value);
        }

        /// <summary>
        ///     Defines if the new layout rendering engine should be used for the given control.
        ///     Does nothing at the time.
        /// </summary>
        public bool UseLegacyLayout
        {
            get => GetValue(UseLegacyLayoutProperty);
            set => SetValue(UseLegacyLayoutProperty, value);
        }

        /// <summary>
        ///     Gets or sets the content of the central presenter.
        /// </summary>
        public object CenterContent
        {
            get => GetValue(CenterContentProperty);
            set => SetValue(CenterContentProperty, value);
        }

        /// <summary>
        ///     Gets or sets the content of the origin header content presenter.
        /// </summary>
        public object OriginHeaderContent
        {
            get => GetValue(OriginHeaderContentProperty);
            set => SetValue(OriginHeaderContentProperty, value);
        }

        /// <summary>
        ///     Gets or sets the content of the target header content presenter.
        /// </summary>
        public object TargetHeaderContent
        {
            get => GetValue(TargetHeaderContentProperty);
            set => SetValue(TargetHeaderContentProperty, value);
        }

        /// <summary>
        ///     Gets or sets the content of the origin footer content presenter.
        /// </summary>
        public object OriginFooterContent
        {
            get => GetValue(OriginFooterContentProperty);
            set => SetValue(OriginFooterContentProperty, value);
        }

        /// <summary>
        ///     Gets or sets the content of the target footer content presenter.
        /// </summary>
        public object TargetFooterContent
        {
            get => GetValue(TargetFooterContentProperty);
            set => SetValue(TargetFooterContentProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value deciding if the mapping lines should be visible or not.
        /// </summary>
        public bool HideMappingLines
        {
            get => GetValue(HideMappingLinesProperty);
            set => SetValue(HideMappingLinesProperty, value);
        }

        /// <summary>
        /// Gets or sets the min width of the canvas
        /// </summary>
        public double MinCanvasWidth
        {
            get => GetValue(MinCanvasWidthProperty);
            set => SetValue(MinCanvasWidthProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Starting or ending a drag drops any highlight left on map items and on valid
            // targets.
            if (change.Property == IsDraggingProperty)
            {
                _clearPseudoclassesOnMapItems();
                ClearPseudoclassesOnValidItems();
            }

            if (change.Property == MappingsProperty) OnMappingsChanged();

            if (change.Property == HideMappingLinesProperty)
            {
                // In order to refresh the line paths for each mapping we cancel and redraw the
                // line
                CancelPendingLine();
                xe_Canvas.Children.Clear();
                EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
            }
            else if (change.Property == Visual.BoundsProperty)
            {
                // Only width changes trigger a redraw. Height-only changes leave the lines where
                // they are.
                var oldBounds = (Rect)change.OldValue!;
                var newBounds = (Rect)change.NewValue!;
                if (!oldBounds.Width.IsCloseTo(newBounds.Width)) EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
            }
        }

        /// <summary>
        ///     Gets the origin items column.
        /// </summary>
        /// <returns>
        ///     The column.
        /// </returns>
        private IEnumerable<NavigliMapItem> GetOriginItems()
        {
            return xe_OriginItems.GetVisualDescendants().OfType<NavigliMapItem>();
        }

        /// <summary>
        ///     Gets the target items column.
        /// </summary>
        /// <returns>
        ///     The column.
        /// </returns>
        private IEnumerable<NavigliMapItem> GetTargetItems()
        {
            return xe_TargetItems.GetVisualDescendants().OfType<NavigliMapItem>();
        }

        /// <summary>
        ///     Gets the container at the given coordinates if any.
        /// </summary>
        /// <param name="origin">Is this point relative to the origin or the target column.</param>
        /// <param name="point">The point of coordinates.</param>
        /// <returns>The container.</returns>
        private NavigliMapItem GetInputBackground(bool origin, Point point)
        {
            // The canvas point is translated into each item's InputBackground space. The first
            // item whose background bounds contain it wins, and null is returned when none does.
            return this.GetItems(origin)
                .FirstOrDefault(item => xe_Canvas.TranslatePoint(point, item.InputBackground) is { } translated &&
                                        new Rect(item.InputBackground.Bounds.Size).Contains(translated));
        }

        /// <summary>
        ///     Gets a container at the given event's position if any.
        /// </summary>
        /// <param name="e">The mouse event arguments.</param>
        /// <returns>The container.</returns>
        private NavigliMapItem FindItemFromPointEvent(PointerEventArgs e, out bool origin)
        {
            var point = e.GetPosition(xe_Grid);

            var firstColumnWidth = xe_Grid.ColumnDefinitions[0].ActualWidth;

            // The column is decided only by comparing X with the first column's actual width. A
            // point exactly on the boundary counts as origin.
            origin = point.X <= firstColumnWidth;
            return this.GetItems(origin)
                .FirstOrDefault(container => container.TranslatePoint(new Point(), xe_Grid) is { } topLeft &&
                                             new Rect(topLeft, container.Bounds.Size).Contains(point));
        }

        internal void EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued()
        {
            if (_enqueuedConnectionLinesUpdate) return;
            _enqueuedConnectionLinesUpdate = true;
            Dispatcher.UIThread.Post(() => { _updateConnectionLines(); });
        }

        private MappingLine RefreshLinePosition(PendingConnection connection, NavigliMapItem origin,
            NavigliMapItem target)
        {
            Point start, end;
            MappingLine line;
            if (connection is null)
            {
                // get Visual coordinates
                start = GetStartPointFromOrigin(origin);
                end = GetEndPointFromTarget(target);
                line = new MappingLine(origin, target);
            }
            else
            {
                // get Visual coordinates
                start = GetStartPointFromColumn(connection.Origin);
                end = GetEndPointFromColumn(connection.Target);
                line = connection.NewValue;
            }

            Canvas.SetLeft(line, start.X);
            Canvas.SetTop(line, start.Y);

            return line;
        }


        private Point GetStartPointFromOrigin(NavigliMapItem origin)
        {
            // The centre of the origin item's port, at the right edge of the row.
            return origin.GetConnectionPoint(xe_Canvas).Value;
        }

        private Point GetEndPointFromTarget(NavigliMapItem target)
        {
            // The centre of the target item's port, at the left edge of the row.
            return target.GetConnectionPoint(xe_Canvas).Value;
        }

        /// <summary>
        ///     Computes the relative point at the center of the canvas border
        /// </summary>
        private Point ComputeRelativeStartPoint()
        {
            var rect = xe_Canvas.Bounds;
            var point = new Point(0, rect.Height / 2);

            var translated = xe_Grid.TranslatePoint(point, xe_Canvas);
            var margin = new Thickness(19);
            // When the grid and canvas share an origin the translation changes nothing, so the
            // start is pushed 19 to the left of the canvas edge. For example, (0, h/2) becomes
            // (-19, h/2).
            if (translated.HasValue && translated.Value == point) translated = point.WithX(point.X - margin.Left);
            // If the grid cannot be translated into canvas space, the untranslated point is used
            // as is.
            return translated is null ? point : translated.Value;
        }

        private Point GetStartPointFromColumn(NavigliMapItem origin)
        {
            return origin.TranslatePoint(ComputePortPoint(origin, "Port").Point, xe_Canvas).Value;
        }

        private Point GetEndPointFromColumn(NavigliMapItem target)
        {
            return target.TranslatePoint(ComputePortPoint(target, "Port").Point, xe_Canvas).Value;
        }

        /// <summary>
        ///     Handle the user selecting items with the mouse.
        /// </summary>
        /// <param name="sender">The emitter, either an origin item or a target item.</param>
        /// <param name="e">Event's arguments.</param>
        private void OnPointerPressed(object sender, PointerPressedEventArgs e)
        {
            var properties = e.GetCurrentPoint(this).Properties;
            var mouseButtonPressed = properties.PointerUpdateKind;

            // Do not accept non-lft clicks in mapping mode as this would lead to errors in in the pending line mapping
            // algorithm
            if (mouseButtonPressed != PointerUpdateKind.LeftButtonPressed && _pendingConnection != null) return;

            // Do not accept non-left clicks on ports to avoid accidentaly triggering line mapping mode
            if (mouseButtonPressed != PointerUpdateKind.LeftButtonPressed && FindItemFromPointEvent(e, out var origin) is
                    { IsPointerOver: true } item && item.PortCells.Any(x => x.IsPointerOver)) return;

            // The press is stored so the release handler can test where it started. A release with
            // no prior press leaves this null.
            _performingClickArgs = e;

            _isPerfomingClick = true;
            _isHoldingClick = true;
        }

        private void OnPointerMoved(object sender, PointerEventArgs e)
        {
            var pointerPosition = e.GetPosition(xe_Canvas);

            // Cache item
            NavigliMapItem origin = null;
            NavigliMapItem target = null;
            bool? originPointerOver = null;
            bool? targetPointerOver = null;

            if (_pendingConnection is null)
            {
                // Dragging needs at least one item in each column.
                if (!this.GetOriginItems().Any() || !this.GetTargetItems().Any()) return;

                // Moves are ignored unless a press is still being held.
                if (!_isHoldingClick) return;

                // clear performed click if the cursor moves
                _isPerfomingClick = false;

                // Allows to prevent setting the _pendingConnection object if not dragging on a mapping item
                var item = FindItemFromPointEvent(e, out var originColumn);
                // A pending connection is only created when the drag starts over an item the
                // pointer is actually over.
                if (item is not null && item.IsPointerOver) origin = item;
                else return;
                var relativeStart = ComputeRelativeStartPoint();

                _pendingConnection = new PendingConnection(BezierOffset, originColumn)
                {
                    Origin = origin,
                    RelativeStartPoint = relativeStart
                };

                // The pending path is inserted at index 0 so that it is drawn beneath the existing
                // mapping lines.
                xe_Canvas.Children.Insert(0, _pendingConnection.DrawingPath);
                IsDragging = true;
            }

            Point start, end;

            // Nothing is drawn until the new line has control points.
            if (_pendingConnection.NewValue.ControlPoints is null) return;

            if (_pendingConnection.Origin is { } localOrigin)
                start = GetStartPointFromColumn(localOrigin);
            else
                start = _pendingConnection.RelativeStartPoint;


            end = pointerPosition;

            // By default the pending line (bezier curve) will have a start point at the
            // closest origin item and an end point at the mouse
            _pendingConnection.NewValue.SetPath(start, end, _pendingConnection.PortOnLeft, BezierOffset);
            // The geometry's first figure is the curve and its second figure is the arrow head.
            if (_pendingConnection.DrawingPath.Data is not null)
            {
                var path = ((PathGeometry)_pendingConnection.DrawingPath.Data).Figures.ElementAt(0);
                PathSegments segments;
                // Remove last segment if it isn't a BezierSegment
                if (_pendingConnection.Origin is null)
                {
                    // With no origin yet, the segments are rebuilt with a fresh bezier first,
                    // followed by the existing line segments.
                    segments = new PathSegments();
                    var bezier = new BezierSegment
                    {
                        Point1 = _pendingConnection.NewValue.ControlPoints.Cp1,
                        Point2 = _pendingConnection.NewValue.ControlPoints.Cp2,
                        Point3 = end
                    };

                    segments.Add(bezier);
                    foreach (var lineSegment in path.Segments.Where(x => x is LineSegment).Cast<LineSegment>())
                        segments.Add(lineSegment);
                    path.Segments = segments;
                }
                // Update existing segment
                else
                {
                    var bezier =
                        (BezierSegment)path.Segments.FirstOrDefault(x => x is BezierSegment);
                    // With an origin, the existing bezier is updated in place instead of being
                    // replaced.
                    if (bezier is not null)
                    {
                        bezier.Point1 = _pendingConnection.NewValue.ControlPoints.Cp1;
                        bezier.Point2 = _pendingConnection.NewValue.ControlPoints.Cp2;
                        bezier.Point3 = end;
                    }
                }

                // Update arrow position
                var currentTarget = origin is null ? end : start;
                var arrow = _pendingConnection.DrawingPath.Data as PathGeometry;
                if (arrow is not null)
                {
                    var arrowpath = arrow.Figures?.ElementAt(1);
                    var arrowCoordinates = GetArrowPoints(currentTarget,
                        _pendingConnection.Origin is not null);
                    var pt1 = arrowCoordinates[0];
                    var pt2 = arrowCoordinates[1];
                    var pt3 = arrowCoordinates[2];

                    if (arrowpath is not null)
                    {
                        arrowpath.StartPoint = pt1;
                        var arrowSegments = new PathSegments();
                        var arrowpoints = new List<Point>
                        {
                            pt2,
                            pt3
                        };
                        foreach (var pt in arrowpoints)
                            arrowSegments.Add(new LineSegment
                            {
                                Point = pt
                            });

                        arrowpath.Segments = arrowSegments;
                    }
                }
            }

            if (_pendingConnection.Origin is not null)
            {
                // The item under the pointer becomes the candidate target only when the pointer is
                // really over it.
                var item = FindItemFromPointEvent(e, out var tempTargetBool);
                if (item is not null && item.IsPointerOver)
                {
                    target = item;
                    targetPointerOver = target.IsPointerOver;
                }
            }

            if (_pendingConnection.Origin is null || _pendingConnection.Target is null)
            {
                if (_pendingConnection.Origin is null)
                    origin = origin ?? FindItemFromPointEvent(e, out _) as NavigliOriginMapItem;
                if (_pendingConnection.Target is null)
                    target = target ??
                             (FindItemFromPointEvent(e, out _) ?? FindItemFromPointEvent(e, out _)) as
                                 NavigliTargetMapItem;
            }

            // originPointerOver is never assigned above, so this branch runs only when both a
            // target and an origin have been found and the pointer is over the target.
            if (origin is not null &&
                (originPointerOver.GetValueOrDefault() ||
                 target is not null && targetPointerOver is not null && targetPointerOver.Value))
            {
                _pendingConnection.Origin = origin;
                _pendingConnection.NewValue.Origin = origin;
                start = origin.TranslatePoint(ComputePortPoint(origin, "Port").Point, xe_Canvas).Value;
                _pendingConnection.NewValue.SetPath(start, end, _pendingConnection.PortOnLeft, BezierOffset);
            }

            // Target is overwritten on every move, including with null, so leaving an item drops
            // it as a candidate.
            if (origin is not null) _pendingConnection.Target = target;
            // If the pending line has a valid destination, highlight the corresponding items
            if (origin is not null && target is not null)
            {
                // In order to avoid a flickering effect, avoid reassigning properties if they didn't change.
                if (_pendingConnection.Origin is null || _pendingConnection.Target is null)
                {
                    _pendingConnection.Origin = origin;
                    _pendingConnection.Target = target;
                }

                _pendingConnection.Origin.Classes.Add("highlighted");
                _pendingConnection.Target.Classes.Add("highlighted");
            }
            else
            {
                // Without a complete origin and target pair, the highlight state is reset.
                SetPseudoclassesOnCancelPendingLine();
            }
        }

        private void OnPointerReleased(object sender, PointerReleasedEventArgs e)
        {
            // The pending connection is submitted only once it has both ends; CancelPendingLine
            // below takes the drawn line off the canvas either way.
            if (_pendingConnection is not null && _pendingConnection.Origin is not null &&
                _pendingConnection.Target is not null)
                SubmitPendingLine(e, true);
            _isHoldingClick = false;

            // Detecting click release outside of control
            if (_performingClickArgs is { } performingClickArgs)
            {
                var releasedPoint = performingClickArgs.GetPosition(xe_Canvas);
                var item = FindItemFromPointEvent(performingClickArgs, out var origin);
                if (item is not null && item.InputBackground.IsPointerOver)
                {
                    var inputBackground = GetInputBackground(origin, releasedPoint);
                    var isOrigin = inputBackground is not NavigliTargetMapItem;
                    // The predicate is asked about the pair the click makes: the clicked item and
                    // the item selected in the other column (null when none is). A null predicate
                    // allows the action.
                    if (inputBackground is not null && (AvailabilityPredicate?.Invoke(
                            isOrigin ? inputBackground.DataContext : _selectedOriginItem?.DataContext,
                            isOrigin ? _selectedTargetItem?.DataContext : inputBackground.DataContext) ?? true))
                    {
                        OnPointerReleasedFromOut(inputBackground, sender as StyledElement, performingClickArgs,
                            isOrigin);
                    }
                }
            }

            // Click handling runs only when the pointer did not move between press and release.
            if (_isPerfomingClick)
                OnPointerReleased(sender as StyledElement, e);

            // redraw
            if (e.InitialPressMouseButton == MouseButton.Left) CancelPendingLine();
        }

        /// <summary>
        ///     Generic handler for a click released over an item.
        /// </summary>
        /// <param name="itemUnderCursor">The item under the cursor.</param>
        /// <param name="emitter">The element that emitted the event.</param>
        /// <param name="e">The event's arguments.</param>
        /// <param name="origin">Whether the item belongs to the origin column.</param>
        /// <typeparam name="TContainer">The type of the item.</typeparam>
        /// <typeparam name="TArgs">The type of the arguments.</typeparam>
        private void OnPointerReleasedFromOut<TContainer, TArgs>(TContainer itemUnderCursor, StyledElement emitter,
            TArgs e, bool origin)
            where TArgs : PointerEventArgs
            where TContainer : NavigliMapItem
        {
            // assign properties before next steps
            _isPerfomingClick = false;
            // The flags are cleared first so the click is not handled again by the other release
            // path.
            _isHoldingClick = false;

            // No selection has been made, create a new selection
            if (_selectedOriginItem is null && _selectedTargetItem is null)
            {
                // For an origin click the emitter is stored instead of the item under the cursor.
                _selectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                _selectedTargetItem = null;
            }
            else if (_selectedOriginItem is null)
            {
                // Unselect the current selection leading to the selection of an origin item
                if (_isOriginContainerSelected() && origin)
                {
                    _clearSelection(_selectedTargetItem, _selectedOriginItem);
                    _selectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    _selectedTargetItem = null;
                }
                else if (!_isOriginContainerSelected() && origin)
                {
                    // Completes the mapping creation
                    _selectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    if (_selectedTargetItem != null)
                        _createLine();
                }
            }
            else
            {
                // Unselect the current selection leading to the selection of a target item
                if (_isOriginContainerSelected() && !origin)
                {
                    _selectedOriginItem = null;
                    _selectedTargetItem = !origin ? emitter as NavigliMapItem : itemUnderCursor;
                }
                else if (_isOriginContainerSelected() && origin)
                {
                    // Completes the mapping creation
                    _selectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    if (_selectedTargetItem != null)
                        _createLine();
                }
            }

            // Update the background and the pseudoclasses state
            if (_selectedOriginItem is not null || _selectedTargetItem is not null)
                _selectOriginColumnItems(item => item.DataContext == _selectedOriginItem?.DataContext);

            _selectTargetColumnItems(item => item.DataContext == _selectedTargetItem?.DataContext);

            _performingClickArgs = null;
        }

        private void OnPointerReleased(StyledElement emitter, PointerReleasedEventArgs e)
        {
            var itemUnderCursor = FindItemFromPointEvent(e, out var origin);

            // Do not accept non-left release events
            if (e.InitialPressMouseButton != MouseButton.Left) return;

            // The predicate receives null and the item's DataContext. An explicit false cancels
            // the release, while null or true lets it through.
            if (AvailabilityPredicate?.Invoke(null, itemUnderCursor?.DataContext) == false) return;

            // assign properties before next steps
            _isPerfomingClick = false;
            _isHoldingClick = false;

            // A release on an item that is already selected does nothing. This also returns when
            // both sides and the item under the cursor are null.
            if (ReferenceEquals(_selectedOriginItem?.DataContext, itemUnderCursor?.DataContext) ||
                ReferenceEquals(_selectedTargetItem?.DataContext, itemUnderCursor?.DataContext)) return;

            // No selection has been made, create a new selection
            if (SelectedOriginItem is null && SelectedTargetItem is null)
            {
                SelectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                SelectedTargetItem = null;
            }
            else if (SelectedOriginItem is null)
            {
                // Unselect the current selection leading to the selection of an origin item
                if (_isOriginContainerSelected() && origin)
                {
                    _clearSelection(SelectedTargetItem as StyledElement, SelectedOriginItem as StyledElement);
                    SelectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    SelectedTargetItem = null;
                }
                else if (!_isOriginContainerSelected() && origin)
                {
                    // Completes the mapping creation
                    SelectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    if (SelectedTargetItem != null)
                        OnPointerReleasedFromOut(itemUnderCursor, emitter, e, origin);
                }
            }
            else
            {
                // Unselect the current selection leading to the selection of a target item
                if (_isOriginContainerSelected() && !origin)
                {
                    SelectedOriginItem = null;
                    SelectedTargetItem = !origin ? emitter as NavigliMapItem : itemUnderCursor;
                }
                else if (_isOriginContainerSelected() && origin)
                {
                    // Completes the mapping creation
                    SelectedOriginItem = origin ? emitter as NavigliMapItem : itemUnderCursor;
                    if (SelectedTargetItem != null)
                        OnPointerReleasedFromOut(itemUnderCursor, emitter, e, origin);
                }
            }

            // Update the background and the pseudoclasses state
            if (SelectedOriginItem is not null || SelectedTargetItem is not null)
                _selectOriginColumnItems(item =>
                    item.DataContext == (SelectedOriginItem as StyledElement)?.DataContext);

            _selectTargetColumnItems(item => item.DataContext == (SelectedTargetItem as StyledElement)?.DataContext);

            _performingClickArgs = null;
        }

        /// <summary>
        ///     Iterates over all the origin column items to find those who match the given predicate.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The matching items.</returns>
        private IEnumerable<NavigliMapItem> _findOriginColumnItemsWith(Func<NavigliMapItem, bool> predicate)
        {
            return this.GetOriginItems()
                .Cast<NavigliMapItem>()
                .Where(predicate);
        }

        /// <summary>
        ///     Iterates over all the target column items to find those who match the given predicate.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The matching items.</returns>
        private IEnumerable<NavigliMapItem> _findTargetColumnItemsWith(Func<NavigliMapItem, bool> predicate)
        {
            return this.GetTargetItems()
                .Cast<NavigliMapItem>()
                .Where(predicate);
        }

        /// <summary>
        ///     Iterates over all the target column items and selects those who match a given condition.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        private void _selectTargetColumnItems(Func<NavigliMapItem, bool> predicate)
        {
            // An item is added only if it is not yet in SelectedItems. When SelectedItems is null
            // the comparison is false, so nothing is added and Add is never reached.
            _findTargetColumnItemsWith(item =>
                    predicate(item) && xe_TargetItems.SelectedItems?.Contains(item.DataContext) == false)
                .ToList()
                .ForEach(item => xe_TargetItems.SelectedItems.Add(item.DataContext));
        }

        /// <summary>
        ///     Select origin item if the predicate is true
        /// </summary>
        /// <param name="predicate"></param>
        private void _selectOriginColumnItems(Func<NavigliMapItem, bool> predicate)
        {
            _findOriginColumnItemsWith(item =>
                    predicate(item) && xe_OriginItems.SelectedItems?.Contains(item.DataContext) == false)
                .ToList()
                .ForEach(item => xe_OriginItems.SelectedItems.Add(item.DataContext));
        }

        /// <summary>
        /// Clear selectionitems and pseudoclasses upon switching to mapping mode
        /// </summary>
        /// <param name="targetBorder"></param>
        /// <param name="originBorder"></param>
        private void _clearSelection(StyledElement targetBorder = null, StyledElement originBorder = null)
        {
            // Only the given element is removed, and only when the selection contains its
            // DataContext. A null selection list matches nothing.
            _findOriginColumnItemsWith(item => ReferenceEquals(item, originBorder) &&
                                               xe_OriginItems.SelectedItems?.Contains(item.DataContext) == true)
                .ToList()
                .ForEach(item => xe_OriginItems.SelectedItems.Remove(item.DataContext));

            _findTargetColumnItemsWith(item => ReferenceEquals(item, targetBorder) &&
                                               xe_TargetItems.SelectedItems?.Contains(item.DataContext) == true)
                .ToList()
                .ForEach(item => xe_TargetItems.SelectedItems.Remove(item.DataContext));

            // Clearing the selection also discards any pending connection and resets the private
            // and bound selections together.
            _pendingConnection = null;
            _selectedOriginItem = null;
            _selectedTargetItem = null;
            SelectedOriginItem = null;
            SelectedTargetItem = null;
        }

        /// <summary>
        ///     Removes of the known lines those related to a given container.
        /// </summary>
        /// <param name="container">The container whom lines must be removed.</param>
        private void _removeConnectionLinesForItem(Control container)
        {
            var lines = xe_Canvas.Children.OfType<MappingLine>()
                .Where(line => line.ReferencedContainers.Any(o => o.Equals(container)))
                .ToList();

            foreach (var mappingLine in lines)
            {
                mappingLine.DetachEvents();
                xe_Canvas.Children.Remove(mappingLine);
            }
        }

        /// <summary>
        ///     Checks if an origin item had been selected.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool _isOriginContainerSelected()
        {
            // The method reports true only when the origin selection list exists and holds at
            // least one item.
            return xe_OriginItems.SelectedItems is not null && xe_OriginItems.SelectedItems.Count > 0;
        }

        private void _updateConnectionLines()
        {
            // The flag is reset before the work rather than after it. A Mapping or Bounds change
            // raised while the lines are rebuilt will then queue another pass instead of being
            // dropped.
            _enqueuedConnectionLinesUpdate = false;
            if (Mapping != null)
                foreach (var mappingItem in Mapping)
                {
                    // The mapping template binds the two ends of a mapping (OriginContext,
                    // TargetContext); items not realized yet get their line on a later pass
                    var ends = (MappingLine)MappingTemplate.Build(mappingItem);
                    ends.DataContext = mappingItem;
                    // Find the rendering controls targeted by the mapping
                    var item = new
                    {
                        origin = this.GetOriginItems().Cast<NavigliMapItem>()
                            .FirstOrDefault(x => ReferenceEquals(x.DataContext, ends.OriginContext)),
                        target = this.GetTargetItems().Cast<NavigliMapItem>()
                            .FirstOrDefault(x => ReferenceEquals(x.DataContext, ends.TargetContext))
                    };
                    if (item.origin is null || item.target is null) continue;

                    // Compute the corresponding line position
                    var line = RefreshLinePosition(null, item.origin,
                        item.target);

                    // A line only gets a brush when it has none. The colour comes from the origin
                    // port if that port sits in the left half of the origin item, and from the
                    // target port otherwise.
                    if (line.Fill == null)
                    {
                        // Passing true makes ComputePortPoint search the origin column. Because a
                        // concrete item is passed, only that item's ports are examined.
                        var originPort = this.ComputePortPoint(item.origin, "Port", true);
                        var targetPort = this.ComputePortPoint(item.target, "Port");
                        // Worked example: with an origin item 200 wide and a port centre at X =
                        // 80, 80 * 4 / 200 = 1.6, which is at most 2, so the origin port's brush
                        // is used. A port at X = 120 gives 2.4, so the target port's brush is
                        // used.
                        var color = originPort.Point.X * 4 / item.origin.Bounds.Width <= 2
                            ? GetBrushFromPort(originPort.Item).Color
                            : GetBrushFromPort(targetPort.Item).Color;

                        line.Fill = new SolidColorBrush(color);
                    }

                    // Add control
                    if (!xe_Canvas.Children.Contains(line))
                    {
                        xe_Canvas.Children.Add(line);
                        // These handlers keep the line's endpoints and canvas position in step
                        // with the containers whenever their layout changes. Without them a
                        // scrolled or resized item would leave its line behind.
                        item.origin.LayoutUpdated += (_, _) =>
                        {
                            var point = GetStartPointFromOrigin(item.origin);
                            line.StartPoint = point;
                            Canvas.SetLeft(line, point.X);
                            Canvas.SetTop(line, point.Y);
                        };
                        item.target.LayoutUpdated += (_, _) =>
                        {
                            line.EndPoint = GetEndPointFromTarget(item.target);
                        };
                    }
                }
        }

        public IEnumerable<NavigliMapItem> GetItems(bool origin)
        {
            var container = origin ? xe_OriginItems : xe_TargetItems;
            // The items are all NavigliMapItem visual descendants of the chosen column, found in
            // visual-tree order.
            return container.GetVisualDescendants().OfType<NavigliMapItem>();
        }

        /// <summary>
        ///     Computes a <see cref="Point" /> from a given item's position and given port index. This point has its casted Y
        ///     coordinated making it earlier placed in terms of Y.
        /// </summary>
        /// <returns>The computed point.</returns>
        private (Point Point, StyledElement Item) ComputePortPoint(StyledElement item, string name,
            bool origin = false)
        {
            var linesOuts = GetItems(origin);

            // With no item given, every container of the column chosen by origin is searched. With
            // an item, only that item is searched and the origin flag has no effect.
            var containers = item switch
            {
                null => linesOuts,
                not null => new[] { (NavigliMapItem)item }
            };

            return containers
                .SelectMany(item => item.FindByNameInPortCells(name))
                .Select(c =>
                {
                    var wrapPanel = c;
                    var point = new Point(wrapPanel.Bounds.Width / 2,
                        wrapPanel.Bounds.Height / 2);

                    // The point is expressed in the coordinates of the port cell's parent, not the
                    // item's. Callers then translate it from the item into canvas space.
                    return (point: wrapPanel.TranslatePoint(point, (Visual)c.Parent).Value, item: c);
                })
                .Aggregate((min, next) => next.point.Y < min.point.Y ? next : min);
        }

        private SolidColorBrush GetBrushFromPort(StyledElement c)
        {
            // The resource must exist in scope and be a SolidColorBrush. Otherwise the cast
            // throws.
            return (SolidColorBrush)c.FindResource("HighRiskGradSelectorColor");
        }
    }
}
