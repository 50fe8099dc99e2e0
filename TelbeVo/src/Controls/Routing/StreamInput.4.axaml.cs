/*
 * Builds in code the view for one stream channel row inside a StreamInput, and declares two
 * bubbling routed events owned by StreamInput. CreateStreamChannelView wraps two nested grids in a
 * TorvimexBox that has its own name scope. Inside go a signal dot, three name displays whose
 * visibility conditions exclude each other, and a square box with the channel number. Per-channel
 * values bind to the item's data context, while control-wide state (ShowPreviewFeatures,
 * DataContext.IsReadOnly, DataContext.Talker.CanEditChannelNames) is reached through a visual-tree
 * lookup of the enclosing StreamInput. Converters are found by resource key, so those resources
 * must be reachable from this control when the view is built.
 */
using Avalonia.Controls;

namespace TelbeVo.Controls.Routing;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using TelbeVo.Controls.Utilities;
using TelbeVo.Messaging;
using TelbeVo.Utilities;
using ViewModels.Core;
using ViewModels.Routing;
using Avalonia.Input;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using TelbeVo.Controls.Common;

public partial class StreamInput : UserControl
{
    #region Routed Events
    /// <summary>
    /// Because the strategy is Bubble, a handler on any ancestor of the element that raises this
    /// event receives it.
    /// </summary>
    public static readonly RoutedEvent<RoutedEventArgs> PointerEnteredItemEvent =
        RoutedEvent.Register<RoutedEventArgs>(
            name: nameof(PointerEnteredItemEvent),
            routingStrategies: RoutingStrategies.Bubble,
            ownerType: typeof(StreamInput));

    public static readonly RoutedEvent<RoutedEventArgs> PointerExitedItemEvent =
        RoutedEvent.Register<RoutedEventArgs>(
            name: nameof(PointerExitedItemEvent),
            routingStrategies: RoutingStrategies.Bubble,
            ownerType: typeof(StreamInput));
    #endregion

    #region Stream channel view
    /// <summary>
    /// FindResource searches from this control outward, and the as cast yields null when the key
    /// resolves to nothing of type T.
    /// </summary>
    private T GetConverter<T>(string key) where T : class
    {
        return this.FindResource(key) as T;
    }

    /// <summary>
    /// Returns a new RelativeSource on each call. It matches the nearest StreamInput among visual
    /// ancestors, so these bindings resolve only once the channel view is attached under a
    /// StreamInput.
    /// </summary>
    private static RelativeSource StreamInputAncestor()
    {
        return new RelativeSource(RelativeSourceMode.FindAncestor)
        {
            AncestorType = typeof(StreamInput),
            Tree = TreeType.Visual,
        };
    }

    private Control CreateStreamChannelView()
    {
        // A separate name scope per channel view keeps the fixed names registered below unique,
        // even when the view is built once for each of many items.
        var nameScope = new NameScope();

        var channelBox = new TorvimexBox();
        NameScope.SetNameScope(channelBox, nameScope);
        channelBox.Classes.Add("StreamChannel");
        // BindClass adds the isDistincted class while the bound value is true and removes it when
        // the value is false.
        channelBox.BindClass("isDistincted", new Binding("IsDistincted"), null);
        // The converter gets two inputs: the channel item itself (the empty-path binding) and the
        // Items of the nearest logical ItemsControl. The corner radius can therefore depend on the
        // item as well as on the list that holds it.
        channelBox.Bind(TorvimexBox.CornerRadiusProperty, new MultiBinding
        {
            Converter = GetConverter<IMultiValueConverter>("StreamCornerConverter"),
            Bindings =
            {
                new Binding(),
                new Binding("Items")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(ItemsControl),
                        Tree = TreeType.Logical,
                    },
                },
            },
        });

        // The star column holds the inner grid. The Auto column, which is column 1, holds the
        // index box.
        var outerGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        channelBox.Child = outerGrid;

        // The Auto column 0 holds the signal dot. The star column 1 holds whichever name display
        // is visible.
        var innerGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        outerGrid.Children.Add(innerGrid);

        // Signal presence indicator
        var signalingDot = new Border
        {
            Width = 8,
            Height = 8,
            Margin = new Thickness(8, 0, 8, 0),
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
        };
        signalingDot.Classes.Add("Signaling");
        // The isSignalPresent class is set only while Signaling equals SignalingValue.Present.
        signalingDot.BindClass("isSignalPresent", new Binding("Signaling")
        {
            Converter = GetConverter<IValueConverter>("IsEqualEnumConverter"),
            ConverterParameter = SignalingValue.Present,
        }, null);
        // Both inputs must be true. For example, Signaling = Present while ShowPreviewFeatures is
        // false hides the dot, and Signaling = Unknown hides it whatever the preview setting is.
        signalingDot.Bind(IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("Signaling")
                {
                    Converter = GetConverter<IValueConverter>("IsNotEqualEnumConverter"),
                    ConverterParameter = SignalingValue.Unknown,
                },
                new Binding(ShowPreviewFeaturesProperty.Name) { RelativeSource = StreamInputAncestor() },
            },
        });
        innerGrid.Children.Add(signalingDot);

        // Editable channel name
        var nameButton = new TorvimexButton
        {
            Name = "xe_StreamInputNameButton",
            Cursor = new Cursor(StandardCursorType.Hand),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        nameScope.Register(nameButton.Name, nameButton);
        nameButton.Classes.Add("Transparent");
        Grid.SetColumn(nameButton, 1);
        // Shown when the talker allows editing, the control is not read-only, and Name is
        // non-empty. With CanEditChannelNames true, IsReadOnly false and Name "Mic", this button
        // shows and the read-only text below stays hidden.
        nameButton.Bind(IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("DataContext.Talker.CanEditChannelNames") { RelativeSource = StreamInputAncestor() },
                new Binding("DataContext.IsReadOnly")
                {
                    RelativeSource = StreamInputAncestor(),
                    Converter = BoolConverters.Not,
                },
                new Binding("Name") { Converter = StringConverters.IsNotNullOrEmpty },
            },
        });

        var editNameItem = new TorvimexMenuItem
        {
            IconPath = "/Assets/Icons/edit.svg",
            Header = global::TelbeVo.Properties.Resources.Routing_Listeners_EditNameInTalkers,
        };
        // The command comes from this control's ShowTalkerChannelCommand property through Source =
        // this, not from the channel item.
        editNameItem.Bind(MenuItem.CommandProperty, new Binding(ShowTalkerChannelCommandProperty.Name) { Source = this });
        // The parameter is built from two inputs: the channel item and the StreamInput's own
        // DataContext.
        editNameItem.Bind(MenuItem.CommandParameterProperty, new MultiBinding
        {
            Bindings =
            {
                new Binding(),
                new Binding("DataContext") { Source = this },
            },
        });

        var nameMenu = new TorvimexMenu();
        nameMenu.Items.Add(editNameItem);

        // The flyout opens above the button, offset by 10, and holds the single edit item.
        nameButton.Flyout = new TorvimexFlyout
        {
            Placement = PlacementMode.Top,
            VerticalOffset = 10,
            Content = nameMenu,
        };

        var buttonText = new TextBlock();
        buttonText.Bind(TextBlock.TextProperty, new Binding("Name"));
        buttonText.Classes.Add("ExpandedName");
        buttonText.Classes.Add("WithToolTip");
        nameButton.Content = buttonText;
        innerGrid.Children.Add(nameButton);

        // Read-only channel name
        var nameText = new TextBlock();
        Grid.SetColumn(nameText, 1);
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        nameText.Classes.Add("ExpandedName");
        nameText.Classes.Add("WithToolTip");
        // This condition is the complement of the button's condition for a named channel. The text
        // shows when Name is non-empty and either the control is read-only or the talker forbids
        // editing.
        nameText.Bind(IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("Name") { Converter = StringConverters.IsNotNullOrEmpty },
                new MultiBinding
                {
                    Converter = BoolConverters.Or,
                    Bindings =
                    {
                        new Binding("DataContext.IsReadOnly") { RelativeSource = StreamInputAncestor() },
                        new Binding("DataContext.Talker.CanEditChannelNames")
                        {
                            RelativeSource = StreamInputAncestor(),
                            Converter = BoolConverters.Not,
                        },
                    },
                },
            },
        });
        innerGrid.Children.Add(nameText);

        // Placeholder for channels without a name
        var placeholderText = new TextBlock();
        Grid.SetColumn(placeholderText, 1);
        // Shown only when Name is null or empty, which is exactly the case in which both other
        // name displays are hidden.
        placeholderText.Bind(IsVisibleProperty, new Binding("Name") { Converter = StringConverters.IsNullOrEmpty });
        placeholderText.Classes.Add("ExpandedName");
        placeholderText.Classes.Add("WithToolTip");
        // Each class compares ChannelType with a different value, so at most one of the three
        // classes is set at a time.
        placeholderText.BindClass("notMappedText", new Binding("ChannelType")
        {
            Converter = GetConverter<IValueConverter>("IsEqualEnumConverter"),
            ConverterParameter = ChannelType.NotMapped,
        }, null);
        placeholderText.BindClass("nonMilanText", new Binding("ChannelType")
        {
            Converter = GetConverter<IValueConverter>("IsEqualEnumConverter"),
            ConverterParameter = ChannelType.NonMilan,
        }, null);
        placeholderText.BindClass("offlineText", new Binding("ChannelType")
        {
            Converter = GetConverter<IValueConverter>("IsEqualEnumConverter"),
            ConverterParameter = ChannelType.Offline,
        }, null);
        placeholderText.FontStyle = FontStyle.Italic;
        innerGrid.Children.Add(placeholderText);

        // Channel number box
        var indexBox = new Border
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            Margin = new Thickness(0, 1, 1, 1),
        };
        indexBox.Classes.Add("StreamChannelBox");
        Grid.SetColumn(indexBox, 1);
        // Binding Width to its own Bounds.Height keeps the box square at the row's height. A row
        // 24 high gives a box 24 wide.
        indexBox.Bind(WidthProperty, new Binding("Bounds.Height") { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });

        var indexText = new TextBlock
        {
            Name = "TextBlock_Index",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        nameScope.Register(indexText.Name, indexText);
        // The text shown is the MathAddConverter result for Index, formatted as a string through
        // "{0}".
        indexText.Bind(TextBlock.TextProperty, new Binding("Index")
        {
            Converter = GetConverter<IValueConverter>("MathAddConverter"),
            StringFormat = "{0}",
        });
        indexText.Classes.Add("ExpandedNumber");
        indexText.Classes.Add("DescriptionText");
        indexBox.Child = indexText;
        outerGrid.Children.Add(indexBox);

        // The box is returned as the root because it carries the name scope under which the button
        // and the index text are registered.
        return channelBox;
    }
    #endregion
}
