/*
 * Sets up a routing stream-input control: the constructor puts value converters and an items-panel
 * template into the control's resources before loading its markup. It also exposes a bindable
 * command property and builds a stack panel whose spacing comes from a resource when one is found.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Model.Operations;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.Helpers.Contexts;
using TelbeVo.Helpers.Contexts.Dialog;
using TelbeVo.Helpers.Logging;
using TelbeVo.Helpers.Parameters;
using TelbeVo.Models.Routing.Model;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class StreamInput : UserControl
{
    public StreamInput()
    {
        Resources["MathAddConverter"] = new MathAddConverter();
        Resources["IsEqualEnumConverter"] = new IsEqualEnumConverter();
        Resources["ListItemCornerRadiusMultivalueConverter"] = new ListItemCornerRadiusMultivalueConverter();
        // The template calls CreateItemsPanel each time an items panel is needed, so each list
        // gets its own panel.
        Resources["StreamInputItemsPanel"] = new FuncTemplate<Panel?>(CreateItemsPanel);
        // Resources are added first so markup loaded here can resolve these keys.
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to one-way binding, so the control reads the command from its source but never
    /// writes it back.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ShowTalkerChannelCommandProperty =
        AvaloniaProperty.Register<StreamInput, ICommand?>(nameof(ShowTalkerChannelCommand),
            defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

    public ICommand? ShowTalkerChannelCommand
    {
        get => GetValue(ShowTalkerChannelCommandProperty);
        set => SetValue(ShowTalkerChannelCommandProperty, value);
    }

    private void OpenListenerNameFlyout()
    {
        EditableFlyoutText_Header_ListenerName.OpenFlyout();
    }

    private Panel? CreateItemsPanel()
    {
        var panel = new StackPanel();
        // If the key is missing or not a double, Spacing stays at the StackPanel default of zero.
        if (this.FindResource("RoutingListenersStreamInputItemSpacing") is double spacing)
        {
            panel.Spacing = spacing;
        }
        return panel;
    }
}
