/*
 * Builds in code the pieces StreamOutput uses to list listeners: value converters, a template for
 * each listener row, and the panel that stacks the rows. Each row puts the listener's name in a
 * stretching column. A fixed 38-pixel column holds both a navigation button and a circle
 * indicator. The button sends the row's item to the owner's ShowListenerCommand and shows only for
 * items not from a different system. The indicator's class follows the same IsFromDifferentSystem
 * value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using TelbeVo.XamlUtils;
using System.Windows.Input;

namespace TelbeVo.Controls.Routing;

public partial class StreamOutput : UserControl
{
    public StreamOutput() => AvaloniaXamlLoader.Load(this);

    private static partial class ListenerTemplates
    {
        public static object CreateIsEqualEnumConverter() => new IsEqualEnumConverter();

        public static object CreateFirstOrNullConverter() => new FirstOrNullConverter();

        public static object CreateMathAddConverter() => new MathAddConverter();

        /// <summary>
        /// The negated case reuses IsEqualEnumConverter with Negate set rather than a separate
        /// type.
        /// </summary>
        public static object CreateIsNotEqualEnumConverter() => new IsEqualEnumConverter { Negate = true };

        /// <summary>
        /// The template's data argument is unused, so each row's bindings resolve against its
        /// DataContext; only the command binding uses owner as its source.
        /// </summary>
        public static IDataTemplate CreateListenerTemplate(StreamOutput owner) =>
            new FuncDataTemplate<object>((_, nameScope) =>
            {
                // Column 0 stretches for the name; column 1 is a fixed 38 pixels shared by the
                // button and the indicator.
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions
                    {
                        new ColumnDefinition(1, GridUnitType.Star),
                        new ColumnDefinition(38, GridUnitType.Pixel)
                    }
                };

                var listenerName = new TextBlock();
                grid.Children.Add(listenerName);
                listenerName.Classes.Add("WithToolTip");
                listenerName.Classes.Add("ListenerName");
                listenerName.Margin = new Thickness(8, 0, 0, 0);
                listenerName.VerticalAlignment = VerticalAlignment.Center;
                // The markup extension is called with a null service provider, and its result is
                // applied only when it is a TextTrimming.
                if (new PrefixTextTrimmingExtension().ProvideValue(null!) is TextTrimming trimming)
                    listenerName.TextTrimming = trimming;
                listenerName.Bind(TextBlock.TextProperty, new Binding("Name"));

                var showListenerButton = new NavigliButton();
                grid.Children.Add(showListenerButton);
                showListenerButton.Name = "Button_ShowListenerButton";
                // Registering in the template's name scope lets the button be looked up by name
                // inside the generated row.
                nameScope.Register("Button_ShowListenerButton", showListenerButton);
                Grid.SetColumn(showListenerButton, 1);
                showListenerButton.Classes.Add("Level3");
                showListenerButton.IconPath = "/Assets/Icons/ic-arrow-east.svg";
                showListenerButton.IconHeight = 11;
                showListenerButton.Margin = new Thickness(5, 0, 16, 0);
                showListenerButton.VerticalAlignment = VerticalAlignment.Center;
                showListenerButton.Bind(Button.CommandProperty, new Binding(nameof(ShowListenerCommand)) { Source = owner });
                // A binding with no path passes the row's item itself as the command parameter.
                showListenerButton.Bind(Button.CommandParameterProperty, new Binding());
                FlyoutBehaviors.SetCloseOnInvoke(showListenerButton, true);
                // The leading "!" negates the value, so the button is hidden for items from a
                // different system.
                showListenerButton.Bind(Visual.IsVisibleProperty, new Binding("!IsFromDifferentSystem"));

                var differentSystemIndicator = new CircleItem();
                grid.Children.Add(differentSystemIndicator);
                Grid.SetColumn(differentSystemIndicator, 1);
                differentSystemIndicator.VerticalAlignment = VerticalAlignment.Center;
                differentSystemIndicator.Margin = new Thickness(5, 0, 5, 0);
                differentSystemIndicator.Classes.Add("NotVisibleByDefault");
                // The indicator starts with NotVisibleByDefault, and the fromDifferentSystem class
                // is toggled from the bound flag.
                differentSystemIndicator.BindClass("fromDifferentSystem", new Binding("IsFromDifferentSystem"), null!);

                return grid;
            });

        public static ITemplate<Panel?> CreateItemsPanel() =>
            new FuncTemplate<Panel?>(() =>
            {
                var panel = new StackPanel();
                // Without a current application, the resource, or a double value, the StackPanel
                // keeps its default spacing.
                if (Application.Current?.TryFindResource("RoutingTalkersStreamInputItemSpacing", out var spacing) == true
                    && spacing is double value)
                    panel.SetValue(StackPanel.SpacingProperty, value, BindingPriority.Template);
                return panel;
            });
    }
}
