/*
 * Tracks one graph port's state and keeps its container's pseudoclasses and connected lines in
 * step with it. Property changes on the port control (hover, selection, enabled flags, data
 * context) are stored in private fields, and any real change triggers a full refresh. The refresh
 * updates this port's pseudoclasses, pushes its hover state onto connected lines, then asks each
 * connected port to recompute its aggregate hovered/selected flags. The parent graph supplies the
 * canvas, drag and interaction state, and the port data set that is re-keyed on data context
 * changes.
 */
#nullable enable

using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using Model.Utils;
using System.Collections.Generic;
using System.Linq;

namespace TelbeVo.Controls.Common.NavigliGraph;

public partial class NavigliGraph
{
    internal partial class PortData
    {
        public Control PortControl => _portControl;

        public bool IsInputPort => _isInputPort;

        public bool IsOutputPort => _isOutputPort;

        public bool IsInputPortEnabled => _isInputPortEnabled;

        public bool IsOutputPortEnabled => _isOutputPortEnabled;

        public bool? IsPortHovered => _isHovered;

        public bool? IsPortSelected => _isSelected;

        public object? PortDataContext => _portDataContext;

        /// <summary>
        /// ToList takes a snapshot, so later changes to the connections do not alter a list a
        /// caller already holds.
        /// </summary>
        public IReadOnlyCollection<PortData> ConnectedPorts => _connectedPorts.ToList().AsReadOnly();

        public void NotifyIsPressedHovered(bool isPressedHovered)
        {
            PortContainer?.SetIsPressedHovered(isPressedHovered);
        }

        public void SetIsValidTarget(bool? isValidTarget)
        {
            PortContainer?.SetIsValidTarget(isValidTarget);
        }

        public Point? GetPortCenterOnCanvas()
        {
            var canvas = _parentGraph._canvas;
            if (canvas == null)
            {
                return null;
            }

            // Without a shared visual root TranslatePoint cannot map the point, so a detached
            // control yields null just like a missing canvas.
            if (!PortControl.IsAttachedToVisualTree())
            {
                return null;
            }

            // Local midpoint of the control, e.g. a 20 by 10 port gives (10, 5) before it is
            // mapped into canvas coordinates.
            var center = new Point(PortControl.Bounds.Width / 2.0, PortControl.Bounds.Height / 2.0);
            return PortControl.TranslatePoint(center, canvas);
        }

        public void ClearConnections(bool notifyNeighbors)
        {
            // Pseudoclasses keep their old values until UpdatePseudoclassesAndNotifyNeighbors runs
            // again.
            _connectedLines.Clear();
            _connectedPorts.Clear();
        }

        public void UpdatePseudoclassesAndNotifyNeighbors()
        {
            PortContainer?.SetIsDragging(_parentGraph.DraggedSourceContext != null);
            PortContainer?.SetIsIteractionDisabled(_parentGraph.DisableGraphInteraction);
            PortContainer?.SetHasConnection(_connectedLines.Count != 0);

            // A line counts as an input connection when its target context equals this port's data
            // context, and as an output connection when its origin context does.
            if (IsInputPort)
            {
                PortContainer?.SetHasInputConnection(_connectedLines.Any(line => line.TargetContext?.Equals(PortDataContext) == true));
                PortContainer?.SetIsInputPortDisabled(!_isInputPortEnabled);
            }

            if (IsOutputPort)
            {
                PortContainer?.SetHasOutputConnection(_connectedLines.Any(line => line.OriginContext?.Equals(PortDataContext) == true));
                PortContainer?.SetIsOutputPortDisabled(!_isOutputPortEnabled);
            }

            // A null value means no selection has been reported yet, so the pseudoclass is left as
            // it is rather than forced off.
            if (_isSelected.HasValue)
            {
                PortContainer?.SetIsSelected(_isSelected == true);
            }

            PortContainer?.SetAnyConnectedItemHovered(_connectedPorts.Any(port => port.IsPortHovered == true));
            PortContainer?.SetAnyConnectedItemSelected(_connectedPorts.Any(port => port.IsPortSelected == true));

            // A line whose origin and target both match this port gets both its source and target
            // hover flags set.
            foreach (var line in _connectedLines)
            {
                if (line.OriginContext?.Equals(PortDataContext) == true)
                {
                    if (_isHovered.HasValue)
                    {
                        line.SetIsSourceHovered(_isHovered == true);
                    }
                }

                if (line.TargetContext?.Equals(PortDataContext) == true)
                {
                    if (_isHovered.HasValue)
                    {
                        line.SetIsTargetHovered(_isHovered == true);
                    }
                }
            }

            // Neighbors only recompute their aggregate flags and do not notify further, so the
            // update does not bounce back here.
            foreach (var port in _connectedPorts)
            {
                port.OneOfConnectedPortsPseudoclassesUpdated();
            }
        }

        public void OneOfConnectedPortsPseudoclassesUpdated()
        {
            PortContainer?.SetAnyConnectedItemHovered(_connectedPorts.Any(port => port.IsPortHovered == true));
            PortContainer?.SetAnyConnectedItemSelected(_connectedPorts.Any(port => port.IsPortSelected == true));
        }

        private void PortControl_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {
            var changed = false;

            if (e.Property == NotifyIsPointerOverProperty)
            {
                changed = PropertyUtils.AssignIfDifferent(ref _isHovered, e.GetNewValue<bool?>());
            }
            else if (e.Property == NotifyIsSelectedProperty)
            {
                changed = PropertyUtils.AssignIfDifferent(ref _isSelected, e.GetNewValue<bool?>());
            }
            else if (e.Property == IsOutputPortEnabledProperty && _isOutputPort)
            {
                // A null or non-bool new value counts as disabled, and the change is ignored when
                // this port is not an output port.
                changed = PropertyUtils.AssignIfDifferent(ref _isOutputPortEnabled, e.NewValue is bool isEnabled && isEnabled);
            }
            else if (e.Property == IsInputPortEnabledProperty && _isInputPort)
            {
                changed = PropertyUtils.AssignIfDifferent(ref _isInputPortEnabled, e.NewValue is bool isEnabled && isEnabled);
            }
            else if (e.Property == StyledElement.DataContextProperty)
            {
                // A data context change always triggers a refresh, and the port data set receives
                // both old and new values so it can move this port's entry.
                _portDataContext = e.NewValue;
                _parentGraph._portDataSet.UpdatePortDataContext(this, e.NewValue, e.OldValue);
                changed = true;
            }

            if (changed)
            {
                UpdatePseudoclassesAndNotifyNeighbors();
            }
        }
    }
}
