/*
 * A templated control, built on PortContainer, that exposes four bindable properties: an offline
 * flag, two commands and an indicator template. The flag and the commands are styled properties,
 * kept in Avalonia's property store. The template is a direct property whose value lives in a
 * private field.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using System.Windows.Input;
using PortContainer = TelbeVo.Controls.Common.NavigliGraph.PortContainer;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class TalkerClusterItem : PortContainer
{
    /// <summary>
    /// Registered with no default, so a talker reads as online (false) until something sets or
    /// binds this.
    /// </summary>
    public static readonly StyledProperty<bool> IsTalkerOfflineProperty =
        AvaloniaProperty.Register<TalkerClusterItem, bool>(
            nameof(IsTalkerOffline));

    public static readonly StyledProperty<ICommand?> NavigateToListenerCommandProperty =
            AvaloniaProperty.Register<TalkerClusterItem, ICommand?>(
                nameof(NavigateToListenerCommand));

    public static readonly StyledProperty<ICommand?> ChangeClusterNameCommandProperty =
        AvaloniaProperty.Register<TalkerClusterItem, ICommand?>(
            nameof(ChangeClusterNameCommand));


    /// <summary>
    /// The getter and setter lambdas route reads and writes through the CLR property, so the value
    /// lives in _indicatorTemplate.
    /// </summary>
    public static readonly DirectProperty<TalkerClusterItem, IDataTemplate?> IndicatorTemplateProperty =
        AvaloniaProperty.RegisterDirect<TalkerClusterItem, IDataTemplate?>(
            nameof(IndicatorTemplate),
            o => o.IndicatorTemplate,
            (o, v) => o.IndicatorTemplate = v);

    private IDataTemplate? _indicatorTemplate;

    public TalkerClusterItem()
    {
        // Loads the control's markup; without this call the content declared there is never built.
        InitializeComponent();
    }

    public bool IsTalkerOffline
    {
        get => GetValue(IsTalkerOfflineProperty);
        set => SetValue(IsTalkerOfflineProperty, value);
    }

    public ICommand? NavigateToListenerCommand
    {
        get => GetValue(NavigateToListenerCommandProperty);
        set => SetValue(NavigateToListenerCommandProperty, value);
    }

    public ICommand? ChangeClusterNameCommand
    {
        get => GetValue(ChangeClusterNameCommandProperty);
        set => SetValue(ChangeClusterNameCommandProperty, value);
    }

    public IDataTemplate? IndicatorTemplate
    {
        get => _indicatorTemplate;
        // SetAndRaise writes the field and raises a change notification only when the new value
        // differs, so bindings update once per actual change.
        set => SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value);
    }
}
