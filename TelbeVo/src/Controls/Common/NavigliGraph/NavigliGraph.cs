/*
 * A content control that draws connection lines on a canvas over its content and lets the user
 * drag new connections between port controls. Items of Connections are reconciled with
 * ConnectionLine controls: CompareLinesToConnections splits them into stale lines and new items,
 * and UpdateConnectionLine resolves each line's ports through the shared PortDataSet and places it
 * on PART_Canvas. Pointer handlers build a single pending line from PendingLineTemplate, move its
 * end with the pointer, and on release over a port execute DragSubmittedCommand with both
 * contexts. Escape, pressing off a port or releasing elsewhere removes the pending line. While a
 * drag runs, input ports are flagged as valid targets through ValidConnectionPredicate.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace TelbeVo.Controls.Common.NavigliGraph;

[PseudoClasses(":isDragging")]
[TemplatePart("PART_Canvas", typeof(NavigliGraphCanvas), IsRequired = true)]
[TemplatePart("PART_ContentPresenter", typeof(ContentPresenter), IsRequired = true)]
public partial class NavigliGraph : ContentControl
{
    /// <summary>
    /// Assigning a collection rebuilds the lines. If the collection raises
    /// INotifyCollectionChanged, every later change rebuilds them again; see OnPropertyChanged.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, IEnumerable> ConnectionsProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, IEnumerable>(
            nameof(Connections),
            graph => graph.Connections,
            (graph, value) => graph.Connections = value);

    /// <summary>
    /// Built once per drag with the clicked port container's ModelContext. If the template builds
    /// anything other than a ConnectionLine, no pending line is started.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, IDataTemplate?> PendingLineTemplateProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, IDataTemplate?>(
            nameof(PendingLineTemplate),
            graph => graph.PendingLineTemplate,
            (graph, value) => graph.PendingLineTemplate = value);

    public static readonly DirectProperty<NavigliGraph, IDataTemplate?> ConnectionTemplateProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, IDataTemplate?>(
            nameof(ConnectionTemplate),
            graph => graph.ConnectionTemplate,
            (graph, value) => graph.ConnectionTemplate = value);

    public static readonly DirectProperty<NavigliGraph, ICommand?> DragStartedCommandProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, ICommand?>(
            nameof(DragStartedCommand),
            graph => graph.DragStartedCommand,
            (graph, value) => graph.DragStartedCommand = value);
    /// <summary>
    /// The parameter is an object?[] of two: the pending line's DataContext, then the target port's
    /// PortDataContext. For a drag from an input port onto an output port it is the pressed input's
    /// context, then the released output's.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, ICommand?> DragSubmittedCommandProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, ICommand?>(
            nameof(DragSubmittedCommand),
            graph => graph.DragSubmittedCommand,
            (graph, value) => graph.DragSubmittedCommand = value);

    /// <summary>
    /// Only DraggingStrategy.Mixed sends press, move and release through the Mixed handlers. Any
    /// other value uses only the release branch of OnPointerReleased.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, DraggingStrategy> DraggingStrategyProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, DraggingStrategy>(
            nameof(DraggingStrategy),
            graph => graph.DraggingStrategy,
            (graph, value) => graph.DraggingStrategy = value);

    /// <summary>
    /// HandlePressedMixed arms a click only for DraggingButton.Left with the left button down. Any
    /// other value never arms a click or a drag there.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, DraggingButton> DraggingButtonProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, DraggingButton>(
            nameof(DraggingButton),
            graph => graph.DraggingButton,
            (graph, value) => graph.DraggingButton = value);

    /// <summary>
    /// Holds the pending line's DataContext while dragging and null once the line is removed. Each
    /// change re-runs ValidateConnectionInputs.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, object?> DraggedSourceContextProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, object?>(
            nameof(DraggedSourceContext),
            graph => graph.DraggedSourceContext,
            (graph, value) => graph.DraggedSourceContext = value);

    /// <summary>
    /// Called with the dragged source context and an input port container's DataContext. While
    /// null, validation returns early and leaves every port's valid-target flag as it was.
    /// </summary>
    public static readonly DirectProperty<NavigliGraph, Func<object, object, bool>?> ValidConnectionPredicateProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, Func<object, object, bool>?>(
            nameof(ValidConnectionPredicate),
            graph => graph.ValidConnectionPredicate,
            (graph, value) => graph.ValidConnectionPredicate = value);

    public static readonly DirectProperty<NavigliGraph, bool> PreventSubmitForInvalidConnectionsProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, bool>(
            nameof(PreventSubmitForInvalidConnections),
            graph => graph.PreventSubmitForInvalidConnections,
            (graph, value) => graph.PreventSubmitForInvalidConnections = value);

    public static readonly DirectProperty<NavigliGraph, bool> UseManualValidationForConnectionInputsProperty =
        AvaloniaProperty.RegisterDirect<NavigliGraph, bool>(
            nameof(UseManualValidationForConnectionInputs),
            graph => graph.UseManualValidationForConnectionInputs,
            (graph, value) => graph.UseManualValidationForConnectionInputs = value);

    public static readonly StyledProperty<bool> HideConnectionsProperty =
        AvaloniaProperty.Register<NavigliGraph, bool>(
            nameof(HideConnections),
            false);

    public static readonly StyledProperty<int> ContentZIndexProperty =
        AvaloniaProperty.Register<NavigliGraph, int>(
            nameof(ContentZIndex),
            0);

    public static readonly StyledProperty<bool> DisableGraphInteractionProperty =
        AvaloniaProperty.Register<NavigliGraph, bool>(
            nameof(DisableGraphInteraction),
            false);

    public static readonly AttachedProperty<bool> IsInputPortProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsInputPort");

    public static readonly AttachedProperty<bool> IsOutputPortProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsOutputPort");

    /// <summary>
    /// Both enabled flags default to true, so a port counts as enabled unless it is switched off
    /// explicitly.
    /// </summary>
    public static readonly AttachedProperty<bool> IsInputPortEnabledProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsInputPortEnabled", true);

    public static readonly AttachedProperty<bool> IsOutputPortEnabledProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsOutputPortEnabled", true);

    /// <summary>
    /// Nullable so that "not set" stays null. The unload handler forwards only a value that was
    /// actually set.
    /// </summary>
    public static readonly AttachedProperty<bool?> NotifyIsPointerOverProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool?>("NotifyIsPointerOver");

    public static readonly AttachedProperty<bool?> NotifyIsSelectedProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool?>("NotifyIsSelected");

    /// <summary>
    /// Set on the content presenter's current child. It is cleared when that child is replaced or
    /// unloaded.
    /// </summary>
    public static readonly AttachedProperty<NavigliGraph> ParentGraphProperty =
        AvaloniaProperty.RegisterAttached<NavigliGraph, Control, NavigliGraph>("ParentGraph");

    /// <summary>
    /// Registry of ports. Every lookup of a port by pointer position, data context or pending line
    /// goes through it.
    /// </summary>
    private readonly PortDataSet _portDataSet = new();
    /// <summary>
    /// Lines this graph owns and has placed on the canvas; they are reconciled against Connections.
    /// </summary>
    private readonly HashSet<ConnectionLine> _connectionLines = new();

    /// <summary>
    /// When set, the next UpdateConnectionLines call only clears the flag and returns, skipping one
    /// rebuild.
    /// </summary>
    private bool _skipNextUpdate;
    private bool _hasPendingUpdate;
    /// <summary>
    /// At most one pending line exists. InputPortClicked removes the previous one before storing a
    /// new one.
    /// </summary>
    private ConnectionLine? _pendingLine;
    private Canvas? _canvas;
    /// <summary>
    /// Both click flags are reset at the end of every pointer release. A click counts only when
    /// both are set.
    /// </summary>
    private bool _isPerfomingClick;
    private bool _isHoldingClick;
    /// <summary>
    /// Press arguments kept until the next release, which reads them once and clears the field.
    /// </summary>
    private PointerPressedEventArgs? _performingClickArgs;
    /// <summary>
    /// Port under the pointer at the last Mixed press, or null. The release handler reads it to
    /// recognise a drag from an input port onto an output port.
    /// </summary>
    private PortData? _pressedPort;

    private IEnumerable? _connections;
    private IDataTemplate? _connectionTemplate;
    private IDataTemplate? _pendingLineTemplate;

    private ICommand? _dragStartedCommand;
    private ICommand? _dragSubmittedCommand;
    private DraggingStrategy _draggingStrategy;
    private DraggingButton _draggingButton;
    private object? _draggedSourceContext;
    private Func<object, object, bool>? _validConnectionPredicate;
    private bool _preventSubmitForInvalidConnections;
    private bool _useManualValidationForConnectionInputs;

    /// <summary>
    /// Any add, remove, replace or reset triggers a full reconciliation; the changed items in e are
    /// not used.
    /// </summary>
    private void ConnectionCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateConnectionLines();
    }

    /// <summary>
    /// Returns null when the template yields no ConnectionLine. The PropertyChanged subscription
    /// made here is undone in CleanUpConnectionLine.
    /// </summary>
    private ConnectionLine? CreateConnectionLine(object model)
    {
        if (ConnectionTemplate?.Build(model) is not ConnectionLine connectionLine)
        {
            return null;
        }

        connectionLine.NavigliGraph = this;
        connectionLine.Model = model;
        connectionLine.ConnectionModel = model;

        connectionLine.PropertyChanged += OnConnectionLinePropertyChanged;
        return connectionLine;
    }

    /// <summary>
    /// Undoes CreateConnectionLine on a line that leaves the canvas. removeFromCollection is left
    /// false by the caller that clears _connectionLines as a whole anyway.
    /// </summary>
    private void CleanUpConnectionLine(ConnectionLine connectionLine, bool removeFromCollection = false)
    {
        // The owning graph is read before the reference is cleared, because removal from its set
        // needs it.
        var navigliGraph = connectionLine.NavigliGraph;
        connectionLine.NavigliGraph = null;
        connectionLine.Model = null;
        connectionLine.ConnectionModel = null;

        connectionLine.PropertyChanged -= OnConnectionLinePropertyChanged;

        if (removeFromCollection)
            navigliGraph?._connectionLines.Remove(connectionLine);

        (connectionLine.InputPort as Shape)?.ClearValue(IsInputPortProperty);
        (connectionLine.OutputPort as Shape)?.ClearValue(IsOutputPortProperty);
        (connectionLine.InputPort as Shape)?.ClearValue(IsInputPortEnabledProperty);
        (connectionLine.OutputPort as Shape)?.ClearValue(IsOutputPortEnabledProperty);

        connectionLine.DataContext = null;

        connectionLine.ClearValue(ZIndexProperty);
    }

    /// <summary>
    /// A Content change defers clearing the port-connection data to the dispatcher. A DataContext
    /// change copies the new context into Model and ConnectionModel so they stay in step.
    /// </summary>
    private void OnConnectionLinePropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property == ContentPresenter.ContentProperty)
        {
            Dispatcher.UIThread.Post(_portDataSet.ClearConnectedLinesData);
        }
        else if (e.Property == ContentPresenter.DataContextProperty && sender is ConnectionLine line)
        {
            line.ConnectionModel = line.DataContext;
            line.Model = line.DataContext;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        // The old collection is unsubscribed first, so a replaced collection no longer triggers
        // rebuilds of this graph.
        if (e.Property == ConnectionsProperty)
        {
            if (e.OldValue is INotifyCollectionChanged oldConnections)
                oldConnections.CollectionChanged -= ConnectionCollectionChanged;

            if (e.NewValue is INotifyCollectionChanged newConnections)
                newConnections.CollectionChanged += ConnectionCollectionChanged;

            UpdateConnectionLines();
        }
        else if (e.Property == HideConnectionsProperty)
        {
            UpdateConnectionLines();
        }
        else if (e.Property == DraggedSourceContextProperty)
        {
            ValidateConnectionInputs();
        }
    }

    public IEnumerable? Connections
    {
        get => _connections;
        set => SetAndRaise(ConnectionsProperty, ref _connections, value);
    }

    public IDataTemplate? PendingLineTemplate
    {
        get => _pendingLineTemplate;
        set => SetAndRaise(PendingLineTemplateProperty, ref _pendingLineTemplate, value);
    }

    /// <summary>
    /// When no template was set, the getter falls back to
    /// NavigliGraphResources.DefaultConnectionTemplate.
    /// </summary>
    public IDataTemplate ConnectionTemplate
    {
        get => _connectionTemplate ?? NavigliGraphResources.DefaultConnectionTemplate;
        set => SetAndRaise(ConnectionTemplateProperty, ref _connectionTemplate, value);
    }

    public ICommand? DragStartedCommand
    {
        get => _dragStartedCommand;
        set => SetAndRaise(DragStartedCommandProperty, ref _dragStartedCommand, value);
    }

    public ICommand? DragSubmittedCommand
    {
        get => _dragSubmittedCommand;
        set => SetAndRaise(DragSubmittedCommandProperty, ref _dragSubmittedCommand, value);
    }

    public DraggingStrategy DraggingStrategy
    {
        get => _draggingStrategy;
        set => SetAndRaise(DraggingStrategyProperty, ref _draggingStrategy, value);
    }

    public DraggingButton DraggingButton
    {
        get => _draggingButton;
        set => SetAndRaise(DraggingButtonProperty, ref _draggingButton, value);
    }

    public object? DraggedSourceContext
    {
        get => _draggedSourceContext;
        set => SetAndRaise(DraggedSourceContextProperty, ref _draggedSourceContext, value);
    }

    public Func<object, object, bool>? ValidConnectionPredicate
    {
        get => _validConnectionPredicate;
        set => SetAndRaise(ValidConnectionPredicateProperty, ref _validConnectionPredicate, value);
    }

    public bool PreventSubmitForInvalidConnections
    {
        get => _preventSubmitForInvalidConnections;
        set => SetAndRaise(PreventSubmitForInvalidConnectionsProperty, ref _preventSubmitForInvalidConnections, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether connection inputs should be manually validated by the user (set property IsEnabled).
    /// </summary>
    public bool UseManualValidationForConnectionInputs
    {
        get => _useManualValidationForConnectionInputs;
        set => SetAndRaise(UseManualValidationForConnectionInputsProperty, ref _useManualValidationForConnectionInputs, value);
    }

    public bool HideConnections
    {
        get => GetValue(HideConnectionsProperty);
        set => SetValue(HideConnectionsProperty, value);
    }

    public int ContentZIndex
    {
        get => GetValue(ContentZIndexProperty);
        set => SetValue(ContentZIndexProperty, value);
    }

    public bool DisableGraphInteraction
    {
        get => GetValue(DisableGraphInteractionProperty);
        set => SetValue(DisableGraphInteractionProperty, value);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        var presenter = e.NameScope.Get<ContentPresenter>("PART_ContentPresenter");
        _canvas = e.NameScope.Find<Canvas>("PART_Canvas");

        Control? content = null;

        if (presenter != null)
        {
            content = presenter.Child;
            // Removing before adding keeps a single handler when the template is applied again
            // with the same presenter.
            presenter.PropertyChanged -= OnContentPresenterPropertyChanged;
            presenter.PropertyChanged += OnContentPresenterPropertyChanged;
        }

        // If the presenter has no child yet, OnContentPresenterPropertyChanged sets ParentGraph
        // once the child arrives.
        if (content == null)
        {
            return;
        }

        content.SetValue(ParentGraphProperty, this);
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        // UpdateConnectionLine adds nothing while _canvas is null. Lines for connections assigned
        // before the template existed are therefore placed by this rebuild.
        UpdateConnectionLines();
    }

    // Registered for handled presses too: the list entries that hold the ports mark a press handled
    // once they have selected themselves.
    private void OnGraphPointerPressed(PointerPressedEventArgs e)
    {
        _isHoldingClick = true;

        if (DraggingStrategy == DraggingStrategy.Mixed)
        {
            HandlePressedMixed(e);
        }
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);

        if (DraggingStrategy == DraggingStrategy.Mixed)
        {
            HandleDragMixed(e);
        }
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);

        // A click counts only when it was both held and marked as performing. The state is reset
        // after the handlers below have read it, so a later release never sees stale flags.
        var performingClick = _isHoldingClick && _isPerfomingClick;

        // The press arguments are taken and cleared before any handler runs, so they are used for
        // one release only.
        var clickArgs = _performingClickArgs;
        _performingClickArgs = null;

        if (DraggingStrategy == DraggingStrategy.Mixed)
        {
            HandleReleasedMixed(e);
        }
        else
        {
            // Outside Mixed: a click over no port falls back to the Mixed release logic, and a
            // click on an enabled input port starts a pending line. A disabled input port does
            // nothing.
            if (performingClick && clickArgs != null)
            {
                var portData = _portDataSet.FindInvokedPortData(this, clickArgs);

                if (portData == null)
                {
                    HandleReleasedMixed(e);
                }
                else if (portData.IsInputPortEnabled)
                {
                    InputPortClicked(portData);
                }
            }
        }

        _isHoldingClick = false;
        _isPerfomingClick = false;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (e.Key != Key.Escape)
        {
            return;
        }

        // Escape cancels a running drag. The result is ignored, since without a pending line
        // nothing happens.
        _ = RemovePendingLine();
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var size = base.ArrangeOverride(finalSize);

        // Every arrange pass invalidates arrange again, so the layout is arranged anew on each
        // layout cycle.
        InvalidateArrange();

        return size;
    }

    /// <summary>
    /// Reconciles the drawn lines with Connections. It clears connection data, applies
    /// HideConnections, removes lines whose item is gone, and then updates kept lines and creates
    /// lines for new items.
    /// </summary>
    private void UpdateConnectionLines()
    {
        if (_skipNextUpdate)
        {
            _skipNextUpdate = false;
            return;
        }

        // Connected-line data is cleared first, so ports are resolved afresh for every line below.
        _portDataSet.ClearConnectedLinesData(true);

        foreach (var connection in _connectionLines)
            connection.IsVisible = !HideConnections;

        // Null, or a collection whose element type is a value type (not an IEnumerable<object>
        // under C# variance), takes this branch. Every line is then dropped.
        if (Connections is not IEnumerable<object> connections)
        {
            _connectionLines.Clear();

            if (_canvas is null)
                return;

            // Children is copied with ToList because removing from it while enumerating it
            // directly would throw.
            using var enumerator = _canvas.Children.ToList().GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current is not ConnectionLine cL)
                    continue;

                _ = _canvas.Children.Remove(cL);

                CleanUpConnectionLine(cL);
            }

            return;
        }

        // Example: lines exist for A and B and Connections holds B and C. A is then removed and C
        // becomes a new connection.
        CompareLinesToConnections(_connectionLines, Connections, out List<ConnectionLine> removedConnectionLines, out List<object> newConnections);

        foreach (var connectionLine in removedConnectionLines)
        {
            _ = _canvas?.Children.Remove(connectionLine);

            CleanUpConnectionLine(connectionLine, true);
        }

        // Kept lines with a non-null DataContext are followed by new lines. Select is lazy, so
        // CreateConnectionLine runs while this loop iterates.
        var enumeratorToUpdate = _connectionLines.Where(connectionLines => connectionLines.DataContext is not null).Concat(newConnections.Select(CreateConnectionLine)).GetEnumerator();

        while (enumeratorToUpdate.MoveNext())
        {
            UpdateConnectionLine(enumeratorToUpdate.Current, HideConnections);
        }
    }

    private void UpdateConnectionLine(ConnectionLine line, bool hideConnection)
    {
        // A line without a data context is left untouched and never reaches the canvas.
        if (line.DataContext is not object dataContext)
        {
            return;
        }

        var inputPData = _portDataSet.FindPortData(dataContext, true, false);
        var outputPData = _portDataSet.FindPortData(dataContext, false, false);

        line.InputData = inputPData;
        line.OutputData = outputPData;

        line.IsVisible = !hideConnection;

        // An already parented line only gets fresh port data and visibility.
        if (line.Parent != null)
            return;

        if (_canvas is not Canvas canvas)
            return;

        // A second line for the same data context, compared by reference, throws instead of being
        // drawn twice.
        var child = canvas.Children.FirstOrDefault(x => x is ConnectionLine connectionLine && ReferenceEquals(connectionLine.DataContext, dataContext));
        if (child != null)
            throw new InvalidOperationException("A child that belongs to this data context already exists");

        canvas.Children.Add(line);
        _ = _connectionLines.Add(line);
    }

    /// <summary>
    /// Returns true only when a pending line existed and a canvas is present. Otherwise the pending
    /// line is kept.
    /// </summary>
    private bool RemovePendingLine()
    {
        if (_pendingLine == null)
        {
            return false;
        }

        var canvas = _canvas;
        if (canvas == null)
        {
            return false;
        }

        var line = _pendingLine;
        // _pendingLine is cleared before DraggedSourceContext is nulled, so the validation
        // triggered by that property change returns at once.
        _pendingLine = null;
        DraggedSourceContext = null;

        _ = canvas.Children.Remove(line);

        PseudoClasses.Set(":isDragging", false);

        _portDataSet.GetAllPorts().ToList().ForEach(port =>
        {
            port.SetIsValidTarget(false);
            port.SetIsDraggingSource(false);
        });
        // Writes the line's final endpoints back into its data context, with the input end as
        // source and the output end as target.
        _ = TransferDataContext(line.DataContext, line.InputActualY, line.InputActualX, line.OutputActualY, line.OutputActualX);

        _hasPendingUpdate = true;

        // The rebuild is posted to the dispatcher, so it runs after the current input event has
        // finished.
        Dispatcher.UIThread.Post(() =>
        {
            _hasPendingUpdate = false;
            UpdateConnectionLines();
        });

        return true;
    }

    /// <summary>
    /// Starts a drag from a port: it builds the pending line, puts it on the canvas, resets all
    /// port flags, marks the source port container and validates targets.
    /// </summary>
    private void InputPortClicked(PortData portData)
    {
        if (PendingLineTemplate is not { } pending || pending.Build(portData.ControlContainer?.ModelContext) is not ConnectionLine connectionLine)
        {
            return;
        }

        connectionLine.NavigliGraph = this;
        connectionLine.Model = portData.ControlContainer?.ModelContext;
        // This must run before _pendingLine is assigned; otherwise the new line would be the one
        // removed.
        _ = RemovePendingLine();
        _pendingLine = connectionLine;

        if (_canvas is not { } canvas)
        {
            // Without a canvas the line is stored as pending but never shown.
            return;
        }

        canvas.Children.Add(_pendingLine);
        // Setting this already triggers validation, but the reset of all ports just below wipes
        // those flags.
        DraggedSourceContext = _pendingLine.DataContext;

        PseudoClasses.Set(":isDragging", true);

        _portDataSet.GetAllPorts().ToList().ForEach(port =>
        {
            port.SetIsValidTarget(false);
            port.SetIsDraggingSource(false);
        });

        if (_portDataSet.FindOutputPortDataForPendingLine(_pendingLine) is not { } outputPortData)
        {
            return;
        }

        if (outputPortData.PortContainer is not { } portContainer)
        {
            return;
        }

        portContainer.SetIsDraggingSource(true);

        // Validation is repeated after the reset and after marking the source, so the target flags
        // survive.
        ValidateConnectionInputs();
    }

    /// <summary>
    /// Marks each input port as valid or invalid for the current drag. It returns without touching
    /// any flag when there is no pending line, no predicate or no output port for the line.
    /// </summary>
    public void ValidateConnectionInputs()
    {
        if (_pendingLine == null || _validConnectionPredicate == null)
            return;

        var sourceOutputPort = _portDataSet.FindOutputPortDataForPendingLine(_pendingLine);
        if (sourceOutputPort is null)
            return;

        var predicate = _validConnectionPredicate;
        var draggedSourceContext = DraggedSourceContext;

        _portDataSet.GetAllInputPorts().ForEach(port =>
        {
            // A port is a valid target only when it has a container, the predicate accepts the
            // dragged source and the container's data context, and the pending line's output port
            // has no connected input on a port with the same data context.
            port.SetIsValidTarget(port.ControlContainer is { } container
                                && predicate(draggedSourceContext, container.DataContext)
                                && sourceOutputPort.ParentConnectedPorts.FirstOrDefault(pdc => ReferenceEquals(pdc.ControlContainer?.DataContext, container.DataContext))?.InputPort is null);
        });
    }

    private void HandlePressedMixed(PointerPressedEventArgs e)
    {
        // Stored even when null, so a press on empty space also clears the remembered port.
        var portData = _pressedPort = _portDataSet.FindInvokedPortData(this, e);

        // Pressing off any port cancels a running drag.
        if (portData == null)
        {
            _ = RemovePendingLine();
            return;
        }

        var properties = e.Properties;

        var canDrag = false;

        if (DraggingButton == DraggingButton.Left && properties.IsLeftButtonPressed)
        {
            _isPerfomingClick = true;
            _performingClickArgs = e;

            canDrag = true;
        }

        if (!canDrag)
        {
            return;
        }

        // If ShouldAllowToSubmitPort accepts this port, the press itself submits through
        // HandlePortMouseUpSubmit.
        if (ShouldAllowToSubmitPort(portData, out var shouldInitDrag))
        {
            HandlePortMouseUpSubmit(portData);
            return;
        }

        // Only a port with IsInputPort false and IsInputPortEnabled true starts a pending line.
        // Every other combination returns.
        switch (portData)
        {
            case { IsInputPort: false, IsInputPortEnabled: false }:
                return;

            case { IsInputPort: false, IsInputPortEnabled: true }:
                InputPortClicked(portData);
                break;

            default:
                return;
        }
    }

    private void HandleDragMixed(PointerEventArgs e)
    {
        // Runs only while a pending line with a data context exists.
        if (_pendingLine is not { DataContext: { } dataContext })
        {
            return;
        }

        var startPoint = e.GetCurrentPoint(this);

        var inputPoint = new Point(_pendingLine.InputActualX, _pendingLine.InputActualY);
        var outputPoint = new Point(_pendingLine.OutputActualX, _pendingLine.OutputActualY);
        // Example: with the pointer at (0,0), input at (3,4) and output at (6,8), the distances
        // are 5 and 10, and GetBestPoint returns the output (6,8).
        var bestPoint = GetBestPoint(startPoint.Position, inputPoint, outputPoint);

        // Both the source and target are set to the same best point, so the pending line collapses
        // to one endpoint until it is submitted. A data context without SourcePoints (a channel
        // item) leaves the line drawn from its port to the pointer.
        var transferred = TransferDataContext(dataContext, bestPoint.Y, bestPoint.X, bestPoint.Y, bestPoint.X);

        if (!transferred)
        {
            // Without SourcePoints on the context, the line's free end follows the pointer in
            // canvas coordinates.
            _pendingLine.PointerEndPoint = e.GetPosition(_canvas);
        }
    }

    private void HandleReleasedMixed(PointerReleasedEventArgs e)
    {
        // Both flags false means no press was armed, for example after HandlePortMouseUpSubmit
        // cleared them.
        if (!_isHoldingClick && !_isPerfomingClick)
        {
            _ = RemovePendingLine();
            return;
        }

        var portData = _portDataSet.FindInvokedPortData(this, e);

        if (portData == null)
        {
            _ = RemovePendingLine();
            return;
        }

        // InitialPressMouseButton is the button that began the press; only a left-button drag can
        // submit.
        if (e.InitialPressMouseButton != MouseButton.Left)
        {
            _ = RemovePendingLine();
            return;
        }

        // A drag from an enabled input port that ends on another item's enabled output port submits
        // the two ports the other way round (input first) instead of starting a pending line there.
        if (_pendingLine == null && _pressedPort is { IsInputPort: true, IsInputPortEnabled: true } pressed
            && portData is { IsOutputPort: true, IsOutputPortEnabled: true } && pressed != portData)
        {
            DragSubmittedCommand?.Execute(new object?[] { pressed.PortDataContext, portData.PortDataContext });
            return;
        }

        _ = HandlePortMouseUpSubmit(portData);
    }

    /// <summary>
    /// Decides what a release or press on portData does. It either starts a new drag, cancels the
    /// pending line, or submits it through DragSubmittedCommand. It returns true only for a submit.
    /// </summary>
    private bool HandlePortMouseUpSubmit(PortData portData)
    {
        // ShouldAllowToSubmitPort reports whether the port is ready to submit and, through
        // shouldInitDrag, whether a new drag should start there.
        var ready = ShouldAllowToSubmitPort(portData, out var shouldInitDrag);

        if (shouldInitDrag)
        {
            _isPerfomingClick = false;
            _isHoldingClick = false;
            InputPortClicked(portData);
            return false;
        }

        if (!ready)
        {
            _ = RemovePendingLine();
            return false;
        }
        // Ready but with no command or no pending line, it returns false and leaves the pending
        // line in place.
        if (DragSubmittedCommand is { } command && _pendingLine is not null)
        {
            command.Execute(new object?[] { _pendingLine.DataContext, portData.PortDataContext });
            _ = RemovePendingLine();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every item in connections that keeps its line is taken out of a hash set. The items left
    /// over are new, and lines whose item is missing are hidden and reported as removed. Duplicate
    /// items collapse in the set, so they get one line.
    /// </summary>
    private static void CompareLinesToConnections(IEnumerable<ConnectionLine> lines, IEnumerable connections, out List<ConnectionLine> removedLines, out List<object> newConnections)
    {
        var enumHashSet = new HashSet<object>(connections.Cast<object>());
        using var connectedLinesEnumerator = lines.GetEnumerator();

        removedLines = [];

        while (connectedLinesEnumerator.MoveNext())
        {
            var connection = connectedLinesEnumerator.Current;

            // A line with a null DataContext is neither kept for matching nor reported as removed.
            if (connection.DataContext == null || enumHashSet.Remove(connection.DataContext))
            {
                continue;
            }

            connection.IsVisible = false;

            removedLines.Add(connection);
        }

        newConnections = [.. enumHashSet];
    }

    /// <summary>
    /// Writes to the data context by reflection on its runtime type. It returns true only when a
    /// SourcePoints property exists and was set.
    /// </summary>
    private bool TransferDataContext(object? dataContext, double? sourceY, double? sourceX, double? targetY, double? targetX)
    {
        if (dataContext is null) return false;
        // Any null argument returns false before anything is written.
        if (!sourceY.HasValue || !sourceX.HasValue || !targetY.HasValue || !targetX.HasValue) return false;

        var validConnection = dataContext.GetType().GetProperty("IsValidConnection");

        if (validConnection is not null)
        {
            // IsValidConnection is set to whether TransferData returned non-null. Note that
            // TransferData takes X before Y, unlike this method.
            var data = _portDataSet.TransferData(sourceX.Value, sourceY.Value, targetX.Value, targetY.Value);

            var isValidConnection = data is not null;
            validConnection.SetValue(dataContext, isValidConnection);
        }

        var sourcePoints = dataContext.GetType().GetProperty("SourcePoints");

        // Without SourcePoints it returns false, even after IsValidConnection was written.
        if (sourcePoints is null) return false;

        var points = new AvaloniaList<Point>(new Point[2]);

        // The point with the larger Y comes first. Example: source (10,50) and target (20,30) give
        // [(10,50),(20,30)]; source (10,30) and target (20,50) give [(20,50),(10,30)]. Equal Y
        // puts the target first.
        if (targetY < sourceY)
        {
            points[0] = new(sourceX.Value, sourceY.Value);
            points[1] = new(targetX.Value, targetY.Value);
        }
        else
        {
            points[0] = new(targetX.Value, targetY.Value);
            points[1] = new(sourceX.Value, sourceY.Value);
        }

        sourcePoints.SetValue(dataContext, points);

        return true;
    }

    /// <summary>
    /// Moves ParentGraph from the old child to the new one and arranges for the new child to drop
    /// it when unloaded.
    /// </summary>
    private void OnContentPresenterPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property != ContentPresenter.ChildProperty)
        {
            return;
        }

        if (e.OldValue is Control oldControl)
        {
            oldControl.ClearValue(ParentGraphProperty);
        }

        if (e.NewValue is Control newControl)
        {
            newControl.SetValue(ParentGraphProperty, this);

            void unloadHandler(object? sender, RoutedEventArgs e)
            {
                // The handler unsubscribes itself, so it runs once for each time this child is
                // assigned.
                newControl.Unloaded -= unloadHandler;
                newControl.ClearValue(ParentGraphProperty);

                // Only a set NotifyIsPointerOver value is forwarded, to the ports whose container
                // ModelContext is this control's DataContext.
                if (newControl.GetValue(NotifyIsPointerOverProperty) is bool b)
                {
                    _portDataSet.GetAllPorts()
                        .Where(data => data.ControlContainer is { } container && ReferenceEquals(container.ModelContext, newControl.DataContext))
                        .ToList()
                        .ForEach(data => data.NotifyIsPressedHovered(b));
                }
            }
            ;

            newControl.Unloaded += unloadHandler;
        }
    }

    /// <summary>
    /// Calculate the later target point between input and output the user *might've* aimed for; Aimed point should always be origin.
    /// Returns the origin if neither input nor output is given.
    /// </summary>
    /// <param name="aimedPoint">The point the user aimed at</param>
    /// <param name="input">Optional (but recommended) input point</param>
    /// <param name="output">Optional (but recommended) output point</param>
    private static Point GetBestPoint(Point aimedPoint, Point? input, Point? output)
    {
        // If only one point is given, that point is returned; if neither is given, the origin is
        // returned.
        if (input is null && output is null) return new(0, 0);
        if (input is not null && output is null) return input.Value;
        if (input is null && output is not null) return output.Value;

        input ??= new(0, 0);
        output ??= new(0, 0);

        var relativeToInput = GetPointDistance(aimedPoint, input.Value);
        var relativeToOutput = GetPointDistance(aimedPoint, output.Value);

        var minDistance = Math.Min(Math.Abs(relativeToInput), Math.Abs(relativeToOutput));

        // Returns the point farther from the aimed point. Example: aimed (0,0), input (3,4) at
        // distance 5, output (6,8) at distance 10: the minimum is 5, which equals the input
        // distance, so output (6,8) is returned. A tie returns output.
        return minDistance != Math.Abs(relativeToInput) ? input.Value : output.Value;
    }

    /// <summary>
    /// Euclidean distance. For example, (0,0) to (3,4) gives sqrt(9+16) = 5.
    /// </summary>
    private static double GetPointDistance(Point origin, Point destination)
    {
        var relativeX = origin.X - destination.X;
        var relativeY = origin.Y - destination.Y;

        return Math.Sqrt(Math.Pow(Math.Abs(relativeX), 2)
                    + Math.Pow(Math.Abs(relativeY), 2));
    }

    public static void SetIsInputPort(Control element, bool value)
    {
        element.SetValue(IsInputPortProperty, value);
    }

    public static bool GetIsInputPort(Control element)
    {
        return element.GetValue(IsInputPortProperty);
    }

    public static void SetIsOutputPort(Control element, bool value)
    {
        element.SetValue(IsOutputPortProperty, value);
    }

    public static bool GetIsOutputPort(Control element)
    {
        return element.GetValue(IsOutputPortProperty);
    }

    public static void SetIsInputPortEnabled(Control element, bool value)
    {
        element.SetValue(IsInputPortEnabledProperty, value);
    }

    public static bool GetIsInputPortEnabled(Control element)
    {
        return element.GetValue(IsInputPortEnabledProperty);
    }

    public static void SetIsOutputPortEnabled(Control element, bool value)
    {
        element.SetValue(IsOutputPortEnabledProperty, value);
    }

    public static bool GetIsOutputPortEnabled(Control element)
    {
        return element.GetValue(IsOutputPortEnabledProperty);
    }

    public static void SetNotifyIsPointerOver(Control element, bool? value)
    {
        element.SetValue(NotifyIsPointerOverProperty, value);
    }

    public static bool? GetNotifyIsPointerOver(Control element)
    {
        return element.GetValue(NotifyIsPointerOverProperty);
    }

    public static void SetNotifyIsSelected(Control element, bool? value)
    {
        element.SetValue(NotifyIsSelectedProperty, value);
    }

    public static bool? GetNotifyIsSelected(Control element)
    {
        return element.GetValue(NotifyIsSelectedProperty);
    }

    /// <summary>
    /// ParentGraph has only this internal setter, which keeps assignment inside the assembly.
    /// </summary>
    internal static void SetParentGraph(Control element, NavigliGraph value)
    {
        element.SetValue(ParentGraphProperty, value);
    }
}
