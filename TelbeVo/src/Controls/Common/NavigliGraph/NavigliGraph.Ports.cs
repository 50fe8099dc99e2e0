using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.NavigliGraph;

// The port registry of the graph (a control marked IsInputPort/IsOutputPort becomes a port while
// it is in the graph's visual tree, keyed by its data context) and the port lookups that the graph
// and its lines use.
public partial class NavigliGraph
{
    static NavigliGraph()
    {
        IsInputPortProperty.Changed.AddClassHandler<Control>((control, e) => OnIsPortChanged(control, e, true));
        IsOutputPortProperty.Changed.AddClassHandler<Control>((control, e) => OnIsPortChanged(control, e, false));
        PointerPressedEvent.AddClassHandler<NavigliGraph>((graph, e) => graph.OnGraphPointerPressed(e), handledEventsToo: true);
    }

    private static void OnIsPortChanged(Control control, AvaloniaPropertyChangedEventArgs e, bool isInput)
    {
        if (e.NewValue is true)
        {
            control.AttachedToVisualTree += isInput ? OnInputPortAttached : OnOutputPortAttached;
            control.DetachedFromVisualTree += isInput ? OnInputPortDetached : OnOutputPortDetached;
            if (control.IsAttachedToVisualTree())
            {
                (isInput ? (System.Action<Control>)PortDataSet.RegisterInputPort : PortDataSet.RegisterOutputPort)(control);
            }
        }
        else
        {
            control.AttachedToVisualTree -= isInput ? OnInputPortAttached : OnOutputPortAttached;
            control.DetachedFromVisualTree -= isInput ? OnInputPortDetached : OnOutputPortDetached;
        }
    }

    private static void OnInputPortAttached(object? sender, VisualTreeAttachmentEventArgs e) => PortDataSet.RegisterInputPort((Control)sender!);

    private static void OnOutputPortAttached(object? sender, VisualTreeAttachmentEventArgs e) => PortDataSet.RegisterOutputPort((Control)sender!);

    private static void OnInputPortDetached(object? sender, VisualTreeAttachmentEventArgs e) => PortDataSet.UnregisterInputPort((Control)sender!);

    private static void OnOutputPortDetached(object? sender, VisualTreeAttachmentEventArgs e) => PortDataSet.UnregisterOutputPort((Control)sender!);

    /// <summary>
    /// A port came or left: the lines find their ports again on the next layout pass.
    /// </summary>
    private void NotifyPortAttachedOrDetached()
    {
        InvalidateArrange();
    }

    /// <summary>
    /// The port of the given model (an input port for a line's target, an output port for its origin).
    /// </summary>
    internal PortData? FindPort(object? context, bool isInput) => _portDataSet.FindPortData(context, isInput, false);

    /// <summary>
    /// A pending line may be submitted on an enabled input port that the connection rule accepts
    /// (or on any enabled input port when invalid connections are not prevented); a port that may
    /// start a line while none is pending asks for a new drag instead.
    /// </summary>
    private bool ShouldAllowToSubmitPort(PortData portData, out bool shouldInitDrag)
    {
        shouldInitDrag = _pendingLine == null && portData.IsOutputPort && portData.IsOutputPortEnabled;
        if (_pendingLine == null || !portData.IsInputPort || !portData.IsInputPortEnabled)
        {
            return false;
        }

        return !PreventSubmitForInvalidConnections
               || ValidConnectionPredicate?.Invoke(DraggedSourceContext!, portData.PortDataContext!) != false;
    }

    private partial class PortDataSet
    {
        private readonly Dictionary<object, PortData> _inputPortDataDictionary = new();
        private readonly Dictionary<object, PortData> _outputPortDataDictionary = new();
        private bool _portPositionChangedPending;

        private static bool IsListedInputPort(PortData port) => port.IsInputPort && port.PortControl.IsAttachedToVisualTree();

        private static bool IsListedOutputPort(PortData port) => port.IsOutputPort && port.PortControl.IsAttachedToVisualTree();

        public List<PortData> GetAllInputPorts() => _inputPortDataDictionary.Values.Where(IsListedInputPort).ToList();

        public List<PortData> GetAllOutputPorts() => _outputPortDataDictionary.Values.Where(IsListedOutputPort).ToList();

        public void ClearConnectedLinesData() => ClearConnectedLinesData(false);

        public void ClearConnectedLinesData(bool notify)
        {
            _portPositionChangedPending = false;
            ClearAllConnectedLines(notify);
        }

        /// <summary>
        /// The port registered for the context; the last flag is not used.
        /// </summary>
        public PortData? FindPortData(object? context, bool isInput, bool _)
        {
            if (context == null)
            {
                return null;
            }

            var dictionary = isInput ? _inputPortDataDictionary : _outputPortDataDictionary;
            return dictionary.TryGetValue(context, out var portData) && portData.PortControl.IsAttachedToVisualTree() ? portData : null;
        }

        /// <summary>
        /// The enabled-or-not port under the pointer, if any.
        /// </summary>
        public PortData? FindInvokedPortData(NavigliGraph graph, PointerEventArgs e)
        {
            return GetAllPorts().FirstOrDefault(port => port.PortControl.IsEffectivelyVisible
                                                         && new Rect(port.PortControl.Bounds.Size).Contains(e.GetPosition(port.PortControl)));
        }

        /// <summary>
        /// The output port that a pending line was started from (the line's model is that port's).
        /// </summary>
        public PortData? FindOutputPortDataForPendingLine(ConnectionLine? line)
        {
            return line?.DataContext is { } context && _outputPortDataDictionary.TryGetValue(context, out var portData) ? portData : null;
        }

        /// <summary>
        /// The input port whose control holds the target point (canvas coordinates) when an output
        /// port holds the source point; null when either end is on no port.
        /// </summary>
        public PortData? TransferData(double sourceX, double sourceY, double targetX, double targetY)
        {
            var source = GetAllOutputPorts().FirstOrDefault(port => IsOnPort(port, sourceX, sourceY));
            return source == null ? null : GetAllInputPorts().FirstOrDefault(port => IsOnPort(port, targetX, targetY));
        }

        private static bool IsOnPort(PortData port, double x, double y)
        {
            return port.GetPortCenterOnCanvas() is { } center
                   && new Rect(port.PortControl.Bounds.Size).Translate(new Vector(center.X - port.PortControl.Bounds.Width / 2, center.Y - port.PortControl.Bounds.Height / 2)).Contains(new Point(x, y));
        }
    }

    internal partial class PortData
    {
        private readonly Control _portControl;
        private readonly NavigliGraph _parentGraph;
        private readonly bool _isInputPort;
        private readonly bool _isOutputPort;
        private bool _isInputPortEnabled;
        private bool _isOutputPortEnabled;
        private bool? _isHovered;
        private bool? _isSelected;
        private object? _portDataContext;
        private readonly HashSet<ConnectionLine> _connectedLines = new();
        private readonly HashSet<PortData> _connectedPorts = new();

        public PortData(Control portControl, NavigliGraph parentGraph)
        {
            _portControl = portControl;
            _parentGraph = parentGraph;
            _isInputPort = NavigliGraph.GetIsInputPort(portControl);
            _isOutputPort = NavigliGraph.GetIsOutputPort(portControl);
            _isInputPortEnabled = NavigliGraph.GetIsInputPortEnabled(portControl);
            _isOutputPortEnabled = NavigliGraph.GetIsOutputPortEnabled(portControl);
            _isHovered = NavigliGraph.GetNotifyIsPointerOver(portControl);
            _isSelected = NavigliGraph.GetNotifyIsSelected(portControl);
            _portDataContext = portControl.DataContext;
            PortContainer = portControl.FindAncestorOfType<PortContainer>();
            portControl.PropertyChanged += PortControl_PropertyChanged;
            UpdatePseudoclassesAndNotifyNeighbors();
        }

        /// <summary>
        /// The item that holds the port and shows its states.
        /// </summary>
        public PortContainer? PortContainer { get; }

        public PortContainer? ControlContainer => PortContainer;

        public IReadOnlyCollection<PortData> ParentConnectedPorts => ConnectedPorts;

        public Control? InputPort => _isInputPort ? _portControl : null;

        public void SetIsDraggingSource(bool isDraggingSource)
        {
            PortContainer?.SetIsDraggingSource(isDraggingSource);
        }

        /// <summary>
        /// Records a line that ends on this port and the port at its other end.
        /// </summary>
        public void AddConnectedLine(ConnectionLine line, PortData? otherEnd)
        {
            var changed = _connectedLines.Add(line);
            if (otherEnd != null)
            {
                changed |= _connectedPorts.Add(otherEnd);
            }

            if (changed)
            {
                UpdatePseudoclassesAndNotifyNeighbors();
            }
        }

        public void ClearConnectedLines(bool notify)
        {
            ClearConnections(notify);
            if (notify)
            {
                UpdatePseudoclassesAndNotifyNeighbors();
            }
        }
    }
}

/// <summary>
/// The graph's fallback line template: a plain line for any connection model.
/// </summary>
internal static class NavigliGraphResources
{
    public static IDataTemplate DefaultConnectionTemplate { get; } = new FuncDataTemplate<object>((_, _) => new ConnectionLine());
}
