/*
 * Builds, in code, the visual for one stream channel row, whose data context exposes IsDistincted,
 * Index, Source and Signaling. A Border with its own name scope holds a three-column grid: a
 * square number box, a name column and a small signal dot. Converters are fetched by key through
 * FindResource on this control, so those keys must resolve when the method runs. Two bindings walk
 * up the tree, to the enclosing ItemsControl and to the StreamOutput.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using TelbeVo.Converters;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing;

public partial class StreamOutput : UserControl
{
    /// <summary>
    /// Each call returns a new converter instance; nothing is cached.
    /// </summary>
    private static ListItemCornerRadiusMultivalueConverter CreateStreamCornerConverter()
    {
        return new ListItemCornerRadiusMultivalueConverter();
    }

    private Control BuildStreamChannel()
    {
        // A scope per row lets both named text blocks be registered in every row, since one scope
        // cannot hold the same name twice.
        var nameScope = new NameScope();

        var channel = new Border();
        NameScope.SetNameScope(channel, nameScope);
        channel.Classes.Add("StreamChannel");
        channel.BindClass("isDistincted", new Binding("IsDistincted"), null);
        // The converter gets the item and the whole ItemsSource, so it can place the item within
        // the list; "Right" is passed as the converter parameter, and the ancestor search uses the
        // logical tree.
        channel.Bind(Border.CornerRadiusProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter?)this.FindResource("StreamCornerConverter"),
            ConverterParameter = "Right",
            Bindings =
            {
                new Binding(),
                new Binding("ItemsSource")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(ItemsControl),
                        Tree = TreeType.Logical
                    }
                }
            }
        });

        // Column 0 fits the number box, column 1 takes the remaining width for the name, and
        // column 2 fits the indicator.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
        };
        channel.Child = grid;

        var numberBox = new NavigliBox();
        // Width is bound to the box's own Bounds.Height through a Self binding.
        numberBox.Bind(Layoutable.WidthProperty, new Binding("Bounds.Height")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.Self)
        });
        numberBox.Classes.Add("ChannelNumber");
        numberBox.BindClass("isDistincted", new Binding("IsDistincted"), null);
        grid.Children.Add(numberBox);

        var indexText = new TextBlock { Name = "TextBlock_Index" };
        nameScope.Register("TextBlock_Index", indexText);
        // If the MathAddConverter key is not found, the cast yields null and Index is formatted
        // without conversion.
        indexText.Bind(TextBlock.TextProperty, new Binding("Index")
        {
            Converter = (IValueConverter?)this.FindResource("MathAddConverter"),
            StringFormat = "{0}"
        });
        indexText.Classes.Add("ExpandedNumber");
        indexText.Classes.Add("DescriptionText");
        indexText.HorizontalAlignment = HorizontalAlignment.Center;
        indexText.VerticalAlignment = VerticalAlignment.Center;
        numberBox.Child = indexText;

        // This placeholder and channelNameText share column 1. Only the placeholder toggles
        // visibility, showing while Source is null, when the name binding resolves no value.
        var notMappedText = new TextBlock();
        Grid.SetColumn(notMappedText, 1);
        notMappedText.Classes.Add("ExpandedName");
        notMappedText.Classes.Add("WithToolTip");
        notMappedText.Bind(Visual.IsVisibleProperty, new Binding("Source")
        {
            Converter = ObjectConverters.IsNull
        });
        notMappedText.Text = TelbeVo.Properties.Resources.Routing_Matrix_NotMapped;
        notMappedText.FontStyle = FontStyle.Italic;
        grid.Children.Add(notMappedText);

        var channelNameText = new TextBlock { Name = "TextBlock_ChannelName" };
        nameScope.Register("TextBlock_ChannelName", channelNameText);
        channelNameText.Bind(TextBlock.TextProperty, new Binding("Source.Name"));
        Grid.SetColumn(channelNameText, 1);
        channelNameText.Classes.Add("ExpandedName");
        channelNameText.Classes.Add("WithToolTip");
        grid.Children.Add(channelNameText);

        var signalIndicator = new Border();
        Grid.SetColumn(signalIndicator, 2);
        signalIndicator.Width = 8;
        signalIndicator.Height = 8;
        signalIndicator.Margin = new Thickness(8, 0, 8, 0);
        signalIndicator.VerticalAlignment = VerticalAlignment.Center;
        signalIndicator.HorizontalAlignment = HorizontalAlignment.Right;
        signalIndicator.Classes.Add("Signaling");
        // isSignalPresent is set only while Signaling equals SignalingValue.Present.
        signalIndicator.BindClass("isSignalPresent", new Binding("Signaling")
        {
            Converter = (IValueConverter?)this.FindResource("IsEqualEnumConverter"),
            ConverterParameter = SignalingValue.Present
        }, null);
        // The dot shows only when all three inputs are true. For example, Signaling Present with
        // Source null keeps it hidden. Unlike the corner binding, this ancestor lookup searches
        // the visual tree.
        signalIndicator.Bind(Visual.IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("Signaling")
                {
                    Converter = (IValueConverter?)this.FindResource("IsNotEqualEnumConverter"),
                    ConverterParameter = SignalingValue.Unknown
                },
                new Binding("Source")
                {
                    Converter = ObjectConverters.IsNotNull
                },
                new Binding("ShowPreviewFeatures")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(StreamOutput),
                        Tree = TreeType.Visual
                    }
                }
            }
        });
        grid.Children.Add(signalIndicator);

        return channel;
    }
}
