/*
 * Builds, in code, the data templates and the items-panel template that a debug window's markup
 * can use for draggable item lists and name/value rows, and registers the enum converter that
 * markup needs. Each template ignores its data and namescope arguments and gets its content only
 * through bindings, so one static instance serves every item. Brushes come from resource lookups
 * rather than fixed colours.
 */
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.ComponentModel;
using Communication;
using Communication.MVP.ControllerDoubleDevice;
using Communication.MVP;
using Communication.MVP.DeviceV2;
using CommunityToolkit.Mvvm.Input;
using Communication.Controller;
using Communication.ProtocolV2OverTCP;
using CommunityToolkit.Mvvm.Messaging;
using EntityModels.Entities.MeasureConfigurations;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Converters;
using TelbeVo.Messages;
using TelbeVo.Extensions;
using System.Runtime.InteropServices;

namespace TelbeVo.DialogsAndWindows;

public partial class DebugWindow : Window
{
    /// <summary>
    /// Drag indicator: a half-transparent rounded snapshot of the dragged items, with a small round
    /// badge showing how many items are being dragged.
    /// </summary>
    public static readonly IDataTemplate DragIndicatorTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var snapshotBorder = new Border
        {
            Opacity = 0.5,
            CornerRadius = new CornerRadius(8, 8, 8, 8),
            Child = new DragItemSnapshot(),
        };
        // GetResourceObservable resolves the key against the resource tree once the border is
        // attached, and updates the brush if that resource changes.
        snapshotBorder.Bind(Border.BackgroundProperty, snapshotBorder.GetResourceObservable("Purple4Brush"));

        var countText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        // Looks up the element named "thisControl" and reads DragContext.ItemsCount from its
        // DataContext, so the badge shows the count held by that element's data context, not by
        // the dragged item.
        countText.Bind(TextBlock.TextProperty, new ReflectionBinding("DataContext.DragContext.ItemsCount") { ElementName = "thisControl" });
        countText.Bind(TextBlock.ForegroundProperty, countText.GetResourceObservable("Gray0Brush"));

        // The negative left and top margins pull the 20×20 badge out past the snapshot's top-left
        // corner. Corner radius 10 is half its size, which makes it a circle.
        var countBadge = new Border
        {
            Margin = new Thickness(-8, -8, 0, 0),
            CornerRadius = new CornerRadius(10, 10, 10, 10),
            Width = 20,
            Height = 20,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            Child = countText,
        };
        countBadge.Bind(Border.BackgroundProperty, countBadge.GetResourceObservable("Red4Brush"));

        // A Panel places all of its children in the same area, so the badge, added second, is
        // drawn over the snapshot.
        return new DragIndicator
        {
            Margin = new Thickness(25, 0, 0, 0),
            Children =
            {
                new Panel
                {
                    Children = { snapshotBorder, countBadge }
                }
            }
        };
    });

    public static readonly ITemplate<Panel?> WrapItemsPanel = new FuncTemplate<Panel?>(() =>
    {
        var panel = new WrapPanel();
        // The margin is set at Template priority, so a local value set on the panel still
        // overrides it.
        panel.SetValue(Layoutable.MarginProperty, new Thickness(12, 6, 12, 6), BindingPriority.Template);
        return panel;
    });

    public static readonly IDataTemplate ItemTextTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var text = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        // A binding with no path binds to the DataContext itself, so the item's own string form is
        // shown.
        text.Bind(TextBlock.TextProperty, new ReflectionBinding());
        return text;
    });

    public static readonly IDataTemplate InformationRowTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var nameText = new TextBlock { Classes = { "InformationCell" } };
        nameText.Bind(TextBlock.TextProperty, new ReflectionBinding("Name"));

        var valueText = new TextBlock { Classes = { "InformationCell" } };
        valueText.Bind(TextBlock.TextProperty, new ReflectionBinding("Value"));

        // The StackPanel puts the name above the value, and both use the InformationCell style
        // class.
        return new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(12, 0, 12, 0),
            Children = { nameText, valueText }
        };
    });

    public static readonly IDataTemplate AgeButtonTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var ageText = new TextBlock();
        ageText.Bind(TextBlock.TextProperty, new ReflectionBinding("Age"));
        return new Button { Content = ageText };
    });

    public static readonly IDataTemplate OccupationTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var occupationText = new TextBlock();
        occupationText.Bind(TextBlock.TextProperty, new ReflectionBinding("Occupation"));
        return occupationText;
    });

    public DebugWindow()
    {
        // The converter is added before InitializeComponent so that markup which looks up the
        // "IsEqualEnumConverter" key can find it while the window loads.
        Resources.Add("IsEqualEnumConverter", new IsEqualEnumConverter());
        InitializeComponent();
    }
}
