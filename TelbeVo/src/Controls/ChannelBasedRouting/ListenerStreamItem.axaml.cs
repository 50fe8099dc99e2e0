/*
 * Avalonia item for a port container that exposes its indicator data template as a bindable direct
 * property, backed by a plain field.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Converters;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ListenerStreamItem : PortContainer
    {
        /// <summary>
        /// The setter lambda uses v! so a null template can still be assigned.
        /// </summary>
        public static readonly DirectProperty<ListenerStreamItem, IDataTemplate> IndicatorTemplateProperty =
            AvaloniaProperty.RegisterDirect<ListenerStreamItem, IDataTemplate>
                (nameof(IndicatorTemplate),
                    o => o.IndicatorTemplate, (o, v) => o.IndicatorTemplate = v!);

        private IDataTemplate? _indicatorTemplate;

        public ListenerStreamItem()
        {
            InitializeComponent();
        }

        public IDataTemplate? IndicatorTemplate
        {
            get => _indicatorTemplate;
            // SetAndRaise notifies bindings only when the template actually changes.
            set => SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value);
        }
    }
}
