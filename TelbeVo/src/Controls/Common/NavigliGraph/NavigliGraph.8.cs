/*
 * Keeps per-port state for the graph control in step with the port control's properties and pushes
 * that state out to the port's container and to its connection lines. Property-change events
 * update cached hover, selection, enabled and data-context values. When any of these actually
 * changes, one refresh call reapplies the container's disabled flags and the lines' source or
 * target highlight. AddConnection records a line and its opposite port, then runs the same
 * refresh. RecalculatePortCenter caches the port's centre in canvas coordinates and tells the
 * caller whether it moved.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Model.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static TelbeVo.Controls.Common.NavigliGraph.NavigliGraphCanvas;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    public partial class NavigliGraph : ContentControl
    {
        private partial class PortData
        {
            #region Properties

            public PortContainer? PortContainer => bgy;

            public Point? PortCenterPoint => _portCenterPoint;

            /// <summary>
            /// Returns a copy of the lines as they are now, so callers can enumerate it while
            /// connections are still being added.
            /// </summary>
            public IReadOnlyCollection<ConnectionLine> ConnectedLines => _connectedLines.ToList().AsReadOnly();

            #endregion

            private void PortControl_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
            {
                // The refresh runs only when a watched value really changes, so unrelated property
                // changes cost nothing.
                bool hasChanged = false;

                if (e.Property == NavigliGraph.NotifyIsPointerOverProperty)
                {
                    // Hover and selection stay nullable, so null means not reported yet and is
                    // kept separate from false.
                    hasChanged = PropertyUtils.AssignIfDifferent(ref _isHovered, e.GetNewValue<bool?>());
                }
                else if (e.Property == NavigliGraph.NotifyIsSelectedProperty)
                {
                    hasChanged = PropertyUtils.AssignIfDifferent(ref _isSelected, e.GetNewValue<bool?>());
                }
                else if (e.Property == NavigliGraph.IsInputPortEnabledProperty)
                {
                    // A null or non-bool value counts as disabled (false).
                    hasChanged = PropertyUtils.AssignIfDifferent(ref _isInputPortEnabled, e.NewValue is bool isInputEnabled && isInputEnabled);
                }
                else if (e.Property == NavigliGraph.IsOutputPortEnabledProperty)
                {
                    hasChanged = PropertyUtils.AssignIfDifferent(ref _isOutputPortEnabled, e.NewValue is bool isOutputEnabled && isOutputEnabled);
                }
                else if (e.Property == StyledElement.DataContextProperty && _portDataContext != e.NewValue)
                {
                    // The data context is compared by reference and decides whether this port is a
                    // line's origin or target during the refresh.
                    _portDataContext = e.NewValue;
                    hasChanged = true;
                }

                if (hasChanged)
                {
                    UpdatePseudoclassesAndNotifyNeighbors();
                }
            }

            public void AddConnection(ConnectionLine connectionLine)
            {
                _connectedLines.Add(connectionLine);
                // The opposite port is added only if the graph's port set can find it, but the
                // line itself is always recorded.
                PortData? connectedPort = _parentGraph._portDataSet.FindConnectedPort(this, connectionLine);

                if (connectedPort is not null)
                {
                    _connectedPorts.Add(connectedPort);
                }

                UpdatePseudoclassesAndNotifyNeighbors();
            }

            public bool RecalculatePortCenter()
            {
                var newPCenter = CalculatePortControlCenter();

                // A null centre equals a null centre, so a port that stays hidden reports no
                // change.
                if (newPCenter.Equals(PortCenterPoint))
                {
                    return false;
                }

                _portCenterPoint = newPCenter;
                return true;
            }

            private Point? CalculatePortControlCenter()
            {
                // A port that is not effectively visible has no centre, and its cached centre
                // becomes null.
                if (!PortControl.IsEffectivelyVisible)
                {
                    return null;
                }

                // The bounds are measured against the graph's canvas, so the centre is in the same
                // coordinates as the connection lines.
                Rect elementRect = MovementUtility.GetRectFromRelativeBounds(PortControl, (Canvas)_parentGraph._canvas);
                return new Point(elementRect.Center.X, elementRect.Center.Y);
            }

            public void UpdatePseudoclassesAndNotifyNeighbors()
            {
                // The container's disabled flag is set only for the roles this port has.
                if (IsInputPort)
                {
                    PortContainer?.SetIsInputPortDisabled(!_isInputPortEnabled);
                }

                if (IsOutputPort)
                {
                    PortContainer?.SetIsOutputPortDisabled(!_isOutputPortEnabled);
                }

                foreach (ConnectionLine connection in _connectedLines)
                {
                    // A line whose origin and target are both this port gets both the source and
                    // the target updates.
                    if (connection.OriginContext?.Equals(PortDataContext) == true)
                    {
                        // An unreported (null) hover or selection leaves the line's current
                        // highlight as it is.
                        if (_isHovered.HasValue)
                        {
                            connection.SetIsSourceHovered(_isHovered == true);
                        }

                        if (_isSelected.HasValue)
                        {
                            connection.SetIsSourceSelected(_isSelected == true);
                        }
                    }

                    if (connection.TargetContext?.Equals(PortDataContext) == true)
                    {
                        if (_isHovered.HasValue)
                        {
                            connection.SetIsTargetHovered(_isHovered == true);
                        }

                        if (_isSelected.HasValue)
                        {
                            connection.SetIsTargetSelected(_isSelected == true);
                        }
                    }
                }
            }
        }
    }
}
