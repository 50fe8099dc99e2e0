/*
 * Defines a collapsable port container for a talker cluster that exposes three bindable Avalonia
 * properties: an offline flag, a navigation command and an indicator template. The XAML loaded in
 * the constructor consumes these properties.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class CollapsableTalkerCluster : CollapsablePortContainer
{
    private IDataTemplate? _indicatorTemplate;

    public static readonly StyledProperty<bool> IsTalkerOfflineProperty =
        AvaloniaProperty.Register<CollapsableTalkerCluster, bool>
            (nameof(IsTalkerOffline));

    /// <summary>
    /// AddOwner reuses the property registered by CollapsableListenerStream instead of creating a
    /// new one, so both controls share one property identity.
    /// </summary>
    public static readonly StyledProperty<ICommand?> NavigateToListenerCommandProperty =
        CollapsableListenerStream.NavigateToListenerCommandProperty.AddOwner<CollapsableTalkerCluster>();
        
    /// <summary>
    /// A direct property keeps its value in _indicatorTemplate rather than Avalonia's value store;
    /// the lambdas route reads and writes through the CLR property.
    /// </summary>
    public static readonly DirectProperty<CollapsableTalkerCluster, IDataTemplate?> IndicatorTemplateProperty =
        AvaloniaProperty.RegisterDirect<CollapsableTalkerCluster, IDataTemplate?>(
            nameof(IndicatorTemplate),
            o => o.IndicatorTemplate,
            (o, v) => o.IndicatorTemplate = v);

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

    public IDataTemplate? IndicatorTemplate
    {
        get => _indicatorTemplate;
        // SetAndRaise stores the value and raises a change notification only when it differs from
        // the current one.
        set => SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value);
    }

    public CollapsableTalkerCluster()
    {
        InitializeComponent();
    }
}
