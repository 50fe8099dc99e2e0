using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    /// <summary>
    ///     A graphing control that manages lines running from one object to another.
    /// </summary>
    public partial class NavigliGraph : ContentControl
    {
        #region Data

        /// <summary>
        ///     Represents a port data set
        /// </summary>
        private partial class PortDataSet
        {
            /// <summary>
            ///     Gives read-only access to the output port data
            /// </summary>
            public IReadOnlyDictionary<object, PortData> OutputPortDataDictionary => _outputPortDataDictionary.AsReadOnly();

            /// <summary>
            ///     Registers a control as an output port of the graph it is placed in
            /// </summary>
            public static void RegisterOutputPort(Control control)
            {
                // The data context is the dictionary key. A control without one is never
                // registered.
                var dataContext = control.DataContext;
                if (dataContext == null)
                    return;

                // Only a control placed inside a NavigliGraph can become a port.
                var graph = control.FindAncestorOfType<NavigliGraph>();
                if (graph == null)
                    return;

                // The indexer replaces any port already keyed by this data context, so the last
                // registration wins.
                graph._portDataSet._outputPortDataDictionary[dataContext] = new PortData(control, graph);
                // Stored so that unregistering and later lookups can reach this graph.
                control.SetValue(ParentGraphProperty, graph);
                graph.NotifyPortAttachedOrDetached();
            }

            /// <summary>
            ///     Registers a control as an input port of the graph it is placed in
            /// </summary>
            public static void RegisterInputPort(Control control)
            {
                var dataContext = control.DataContext;
                if (dataContext == null)
                    return;

                var graph = control.FindAncestorOfType<NavigliGraph>();
                if (graph == null)
                    return;

                graph._portDataSet._inputPortDataDictionary[dataContext] = new PortData(control, graph);
                control.SetValue(ParentGraphProperty, graph);
                graph.NotifyPortAttachedOrDetached();
            }

            /// <summary>
            ///     Removes a control that was registered as an output port
            /// </summary>
            public static void UnregisterOutputPort(Control control)
            {
                // The graph is read from the property set at registration, not looked up among the
                // ancestors. This means removal does not depend on where the control now sits in
                // the visual tree.
                var graph = control.GetValue(ParentGraphProperty);
                if (graph == null)
                    return;

                var dataContext = control.DataContext;
                if (dataContext == null)
                    return;

                // A control that was never registered, or whose context was already moved, leaves
                // the dictionary and the graph untouched.
                if (!graph._portDataSet._outputPortDataDictionary.TryGetValue(dataContext, out var portData))
                    return;

                // Another control may since have registered under the same data context. Only the
                // control that owns the entry may remove it, so the newer registration survives.
                if (control != portData.PortControl)
                    return;

                graph._portDataSet._outputPortDataDictionary.Remove(dataContext);
                graph.NotifyPortAttachedOrDetached();
            }

            /// <summary>
            ///     Removes a control that was registered as an input port
            /// </summary>
            public static void UnregisterInputPort(Control control)
            {
                var graph = control.GetValue(ParentGraphProperty);
                if (graph == null)
                    return;

                var dataContext = control.DataContext;
                if (dataContext == null)
                    return;

                if (!graph._portDataSet._inputPortDataDictionary.TryGetValue(dataContext, out var portData))
                    return;

                if (control != portData.PortControl)
                    return;

                graph._portDataSet._inputPortDataDictionary.Remove(dataContext);
                graph.NotifyPortAttachedOrDetached();
            }

            /// <summary>
            ///     Moves a port to the key of its new data context
            /// </summary>
            public void UpdatePortDataContext(PortData port, object? newDataContext, object? oldDataContext)
            {
                // Only an equal non-null context ends early. A null new context still runs, so the
                // port's entries are removed and it is not re-added.
                if (newDataContext?.Equals(oldDataContext) ?? false)
                    return;

                // Entries are matched by the PortData instance rather than by key, so the port's
                // entry is found even if the old context is not the key it was stored under.
                Func<KeyValuePair<object, PortData>, bool> belongsToPort = entry => entry.Value == port;

                if (port.IsInputPort)
                {
                    foreach (var (key, _) in _inputPortDataDictionary.Where(belongsToPort))
                    {
                        _inputPortDataDictionary.Remove(key);
                        // Set only when an entry is actually removed. A port with no existing
                        // entry does not raise it.
                        _portPositionChangedPending = true;
                    }

                    // With a null context, the port stays out of the input dictionary until a
                    // non-null context arrives.
                    if (newDataContext != null)
                        _inputPortDataDictionary[newDataContext] = port;
                }

                // This is not an else branch, so a port reporting both kinds is moved in both
                // dictionaries.
                if (port.IsOutputPort)
                {
                    foreach (var (key, _) in _outputPortDataDictionary.Where(belongsToPort))
                    {
                        _outputPortDataDictionary.Remove(key);
                        _portPositionChangedPending = true;
                    }

                    if (newDataContext != null)
                        _outputPortDataDictionary[newDataContext] = port;
                }
            }

            /// <summary>
            ///     Gets the input and output ports of the set
            /// </summary>
            public IReadOnlyCollection<PortData> GetAllPorts()
            {
                // Builds a new collection, so callers can iterate over it without holding onto the
                // dictionaries.
                return
                [
                    .. _inputPortDataDictionary.Values.Where(IsListedInputPort),
                    .. _outputPortDataDictionary.Values.Where(IsListedOutputPort)
                ];
            }

            /// <summary>
            ///     Clears the connected lines of all ports
            /// </summary>
            public void ClearAllConnectedLines(bool notify)
            {
                foreach (var port in GetAllPorts())
                    port.ClearConnectedLines(notify);
            }

            /// <summary>
            ///     Gets the output port the given line starts from
            /// </summary>
            public PortData? GetOriginPort(ConnectionLine line)
            {
                // A fresh object stands in for a null origin context because Dictionary throws on
                // a null key.
                _outputPortDataDictionary.TryGetValue(line.OriginContext ?? new object(), out var portData);
                return portData;
            }
        }
        #endregion
    }
}
