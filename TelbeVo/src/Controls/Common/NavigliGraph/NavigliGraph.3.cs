/*
 * Connects the templated canvas to connection-line refreshes, clears drawn lines, and exposes the
 * graph's settings as Avalonia properties. When the template is applied, it finds the canvas part
 * and subscribes to the canvas's layout updates. Once the control is loaded, it queues a line
 * refresh. Some properties keep their values in backing fields through SetAndRaise, while others
 * use the styled property system directly.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using System;
using System.Collections;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    public partial class NavigliGraph : ContentControl
    {
        /// <summary>
        /// 应用模板时获取画布并监听其布局更新。
        /// </summary>
        /// <param name="e">模板应用参数。</param>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Every later use of _canvas depends on this lookup, including the clearing of
            // Children in RemoveAllConnectionLines.
            _canvas = e.NameScope.Get<Canvas>("PART_Canvas");
            // Each layout pass of the canvas now reaches CanvasLayoutUpdated.
            _canvas.LayoutUpdated += CanvasLayoutUpdated;
        }

        /// <summary>
        /// 控件加载后刷新连接线。
        /// </summary>
        /// <param name="e">路由事件参数。</param>
        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            // Lines are refreshed only once the control is in the visual tree, after the template
            // has set up _canvas.
            EnqueueLineUpdate(false);
        }

        /// <summary>
        /// 移除画布上除第一个子元素外的所有元素，并清空连接线数据。
        /// </summary>
        /// <returns>清空前连接线数量是否大于 1。</returns>
        private bool RemoveAllConnectionLines()
        {
            // The count is read before Clear because it is zero afterwards. For example, 3 lines
            // give true and 1 line gives false.
            bool result = this._connectionLines.Count > 1;
            this._connectionLines.Clear();
            // Child 0 is kept and the rest are removed: with 4 children, 3 are removed starting at
            // index 1.
            this._canvas.Children.RemoveRange(1, this._canvas.Children.Count - 1);
            // Port bookkeeping is cleared together with the visuals so it refers to no removed
            // line.
            _portDataSet.ClearConnectedLinesData(false);
            return result;
        }

        /// <summary>
        /// 判断指定连接线是否未连接到两个端口。
        /// </summary>
        /// <param name="line">要检查的连接线。</param>
        /// <returns>如果未找到两端端口，则返回 true；否则返回 false。</returns>
        private bool IsConnectionLineDetached(ConnectionLine line)
        {
            // The line counts as detached when the lookup fails; the two found ports are
            // discarded.
            return !_portDataSet.TryGetAttachedPortsForLine(line, out _, out _);
        }

        public IEnumerable Connections
        {
            get => _connections;
            // SetAndRaise updates the field and raises a change notification only when the value
            // differs.
            set => SetAndRaise(ConnectionsProperty, ref _connections, value);
        }

        public bool HideConnections
        {
            // This value lives only in the property system, with no backing field, so styles and
            // bindings can set it.
            get => GetValue(HideConnectionsProperty);
            set => SetValue(HideConnectionsProperty, value);
        }

        public IDataTemplate ConnectionTemplate
        {
            get => _connectionTemplate;
            set => SetAndRaise(ConnectionTemplateProperty, ref _connectionTemplate, value);
        }

        public IDataTemplate PendingLineTemplate
        {
            get => this._pendingLineTemplate;
            set => SetAndRaise(PendingLineTemplateProperty, ref this._pendingLineTemplate, value);
        }

        public DraggingStrategy DraggingStrategy
        {
            get => _draggingStrategy;
            set => SetAndRaise(DraggingStrategyProperty, ref _draggingStrategy, value);
        }

        public Func<object?, object?, bool>? ValidConnectionPredicate
        {
            get => _validConnectionPredicate;
            set => SetAndRaise(ValidConnectionPredicateProperty, ref _validConnectionPredicate, value);
        }

        public bool UseManualValidationForConnectionInputs
        {
            get => _useManualValidationForConnectionInputs;
            set => SetAndRaise(UseManualValidationForConnectionInputsProperty, ref _useManualValidationForConnectionInputs, value);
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

        /// <summary>
        /// These static accessors read and write attached values on any Control, not just on this
        /// graph.
        /// </summary>
        public static bool GetIsOutputPort(Control control)
        {
            return control.GetValue(IsOutputPortProperty);
        }

        public static void SetNotifyIsPointerOver(Control control, bool? value)
        {
            control.SetValue(NotifyIsPointerOverProperty, value);
        }
    }
}
