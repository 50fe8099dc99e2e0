/*
 * Builds a stream-input card in code: an expander whose header holds an editable name, a
 * clock-domain warning dot and a connection status, whose subheader shows either the talker link
 * or a second name row, whose expanded body lists the channels, and whose collapsed body shows a
 * summary box. Data comes from the inherited DataContext through property-path bindings. The three
 * command properties are bound with Source = this, so the host supplies the actions while the view
 * model supplies the state. InitializeComponent creates the name scope before any element is
 * registered, and OpenEditNameFlyout later looks up a header part in that same scope. AddStyles
 * puts every style into this control's own Styles, so the styles reach any descendant that carries
 * a matching class.
 */
using System.Windows.Input;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

using CommunityToolkit.Mvvm.Input;

using TelbeVo.Controls.Common;
using TelbeVo.XamlUtils;

using ViewModels.Common;
using ViewModels.Routing;

using AppResources = TelbeVo.Properties.Resources;

namespace TelbeVo.Controls.Routing
{
    public partial class StreamInput : UserControl
    {
        #nullable disable
        #region Delete Command

        /// <summary>
        /// Command run by the delete button inside the "more" flyout. The button's CommandParameter
        /// is an empty Binding(), so it passes the button's DataContext.
        /// </summary>
        public static readonly StyledProperty<ICommand> DeleteCommandProperty =
            AvaloniaProperty.Register<StreamInput, ICommand>(nameof(DeleteCommand));

        /// <summary>
        /// CLR wrapper over DeleteCommandProperty. Because it goes through the property system, a
        /// binding or style can set the value as well as code.
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        #endregion

        #region Show Talker Command

        /// <summary>
        /// Command run by the talker navigation link, with the DataContext as its parameter. The
        /// link is visible only when Talker.IsNavigable is true and IsFromDifferentSystem is false.
        /// </summary>
        public static readonly StyledProperty<ICommand> ShowTalkerCommandProperty =
            AvaloniaProperty.Register<StreamInput, ICommand>(nameof(ShowTalkerCommand));

        public ICommand ShowTalkerCommand
        {
            get { return GetValue(ShowTalkerCommandProperty); }
            set { SetValue(ShowTalkerCommandProperty, value); }
        }

        #endregion

        #region Rename Command

        /// <summary>
        /// Rename command that the HeaderText style sets on both editable name texts. Renaming from
        /// either the header row or the subheader row therefore goes through this single command.
        /// </summary>
        public static readonly StyledProperty<ICommand> RenameListenerStreamCommandProperty =
            AvaloniaProperty.Register<StreamInput, ICommand>(nameof(RenameListenerStreamCommand));

        public ICommand RenameListenerStreamCommand
        {
            get { return GetValue(RenameListenerStreamCommandProperty); }
            set { SetValue(RenameListenerStreamCommandProperty, value); }
        }

        #endregion

        #region Open Edit Name Flyout Command
        /// <summary>
        /// Each read of this property creates a new RelayCommand. The menu item's binding reads it
        /// when it binds. Only the header name text is targeted, not the subheader one.
        /// </summary>
        public IRelayCommand OpenEditNameFlyout => new RelayCommand(() =>
        {
            // The lookup depends on InitializeComponent having set the name scope and registered
            // this exact name. The HeaderText style disables edit-on-click, so this command is how
            // the context menu starts editing.
            var editableText = this.FindNameScope().Find<EditableFlyoutText>("EditableFlyoutText_Header_ListenerName");
            editableText.EditCommand?.Execute(null);
        });
        #endregion

        #region Deselect Command
        /// <summary>
        /// Sends a listener-role deselect request for this control's stream on the view model's
        /// input channel. Nothing is sent if either the view model or the associated stream channel
        /// is null.
        /// </summary>
        public IRelayCommand DeselectCommand => new RelayCommand(() =>
        {
            if (RoutingMatrixViewModel != null)
            {
                var channel = RoutingMatrixViewModel.Input?.AssociatedStreamChannel;
                if (channel != null)
                {
                    // IpmxStreamIndex is cast to int to build the request. isSelectRequest: false
                    // marks the request as a deselection rather than a selection.
                    var changeRequest = new ChangeRoutingSelection((int)IpmxStreamIndex, channel.ChannelIndex, RoutingConfigurationRole.Listener, isSelectRequest: false);
                    RoutingMatrixViewModel.ToggleRoutingRequest(changeRequest);
                }
            }
        });
        #endregion

        #region Layout

        /// <summary>
        /// A one-time lookup at call time. The ?. yields null when there is no current application.
        /// Unlike the DynamicResourceExtension setters, a value read this way is not refreshed
        /// afterwards.
        /// </summary>
        private static object FindAppResource(string key)
        {
            return Application.Current?.FindResource(key);
        }

        /// <summary>
        /// The "!" prefix negates the value. Controls bound to this are enabled only while the
        /// nearest ancestor MainWindow reports no pending operation.
        /// </summary>
        private static Binding NotPendingOperation()
        {
            return new Binding("!IsPendingOperation")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(MainWindow) }
            };
        }

        /// <summary>
        /// The name scope is set first, and each named part is registered in it. The header grid
        /// and talker grid are bound to !HasDifferentStreams, while the subheader name grid and the
        /// "different streams" box are bound to HasDifferentStreams, so the two layouts swap
        /// places. For example, Name "Mic" collapses to "Input - Mic", and talker "A" with stream
        /// "B" reads "from A - B". The delete button is enabled only when IsEditable is true and no
        /// operation is pending, and it is reachable only through the more button's flyout. The
        /// header context flyout opens only when the expander's IsEditable is true.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            Name = "thisControl";
            nameScope.Register("thisControl", this);

            AddStyles();

            var expander = new NavigliExpander
            {
                ExpanderChevronMargin = new Thickness(8, 2, 8, 0),
            };
            expander.SetValue(NavigliExpander.HeaderHeightProperty, FindAppResource("RoutingListenersStreamInputHeaderHeight"));
            expander.Bind(Expander.IsExpandedProperty, new Binding("IsExpanded"));
            expander.Bind(NavigliExpander.CanExpandProperty, new Binding("CanExpand"));

            // Header context menu
            var editNameItem = new NavigliMenuItem
            {
                IconPath = "/Assets/Icons/edit.svg",
                Header = AppResources.Routing_Listeners_Edit_Stream_Name,
            };
            editNameItem.Bind(MenuItem.CommandProperty, new Binding(nameof(OpenEditNameFlyout)) { Source = this });
            editNameItem.Bind(InputElement.IsEnabledProperty, NotPendingOperation());

            var headerMenu = new NavigliMenu();
            headerMenu.Items.Add(editNameItem);

            var headerFlyout = new NavigliFlyout
            {
                Content = headerMenu,
            };
            headerFlyout.Bind(NavigliFlyout.CanOpenProperty, new Binding("IsEditable"), expander);
            expander.HeaderContextFlyout = headerFlyout;

            // Header
            var headerGrid = new Grid
            {
                Name = "xe_HeaderContainerGrid",
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                Background = Brushes.Transparent,
            };
            nameScope.Register("xe_HeaderContainerGrid", headerGrid);
            headerGrid.Bind(Visual.IsVisibleProperty, new Binding("!HasDifferentStreams"));

            var headerDomainErrorDot = new CircleItem
            {
                Margin = new Thickness(0, 4, 6, 2),
            };
            headerDomainErrorDot.Classes.Add("orangeDot");
            headerDomainErrorDot.Classes.Add("DomainError");
            headerDomainErrorDot.Bind(Visual.IsVisibleProperty, new Binding("HasClockDomainError"));
            headerGrid.Children.Add(headerDomainErrorDot);

            var headerName = new EditableFlyoutText
            {
                Name = "EditableFlyoutText_Header_ListenerName",
                Margin = new Thickness(0, 4, 0, 2),
            };
            nameScope.Register("EditableFlyoutText_Header_ListenerName", headerName);
            Grid.SetColumn(headerName, 1);
            headerName.Classes.Add("HeaderText");
            headerName.Classes.Add("WithToolTip");
            headerName.BindClass("ExtraFlyoutMargin", new Binding("HasClockDomainError"), null);
            headerName.Bind(EditableFlyoutText.TextProperty, new Binding("Name"));
            headerName.Bind(EditableFlyoutText.CollapsedTextProperty, new Binding("Name") { StringFormat = "Input - {0}" });
            headerGrid.Children.Add(headerName);

            var connectionStatus = new RedundantConnectionStatus
            {
                Margin = new Thickness(2, 2, 2, 0),
                VerticalAlignment = VerticalAlignment.Center,
            };
            connectionStatus.Bind(RedundantConnectionStatus.ViewModelProperty, new Binding("ConnectionsStatus"));
            Grid.SetColumn(connectionStatus, 2);
            headerGrid.Children.Add(connectionStatus);

            expander.Header = headerGrid;

            // Header side content
            var deleteButton = new NavigliButton
            {
                Name = "xe_DeleteButton",
                IconHeight = 12,
                IconPath = "/Assets/Icons/delete.svg",
            };
            nameScope.Register("xe_DeleteButton", deleteButton);
            deleteButton.Classes.Add("Level3");
            deleteButton.Bind(Button.CommandProperty, new Binding(nameof(DeleteCommand)) { Source = this });
            deleteButton.Bind(Button.CommandParameterProperty, new Binding());
            deleteButton.Bind(InputElement.IsEnabledProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("IsEditable"),
                    NotPendingOperation(),
                },
            });

            var moreButton = new NavigliButton
            {
                Name = "Button_More",
                IconHeight = 12,
                IconPath = "/Assets/Icons/more.svg",
            };
            nameScope.Register("Button_More", moreButton);
            moreButton.Classes.Add("Level1");
            moreButton.Flyout = new NavigliFlyout
            {
                Placement = PlacementMode.Top,
                Padding = new Thickness(8),
                ShowMode = FlyoutShowMode.TransientWithDismissOnPointerMoveAway,
                Content = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 8,
                    Children = { deleteButton },
                },
            };

            var sidePanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                Margin = new Thickness(4, 0, 20, 0),
                Children = { moreButton },
            };
            Grid.SetColumn(sidePanel, 1);
            expander.HeaderSideContent = sidePanel;

            // Subheader
            var subheaderNameGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                VerticalAlignment = VerticalAlignment.Center,
                Background = Brushes.Transparent,
            };
            subheaderNameGrid.Bind(Visual.IsVisibleProperty, new Binding("HasDifferentStreams"));

            var subheaderDomainErrorDot = new CircleItem
            {
                Margin = new Thickness(0, 0, 4, 2),
            };
            subheaderDomainErrorDot.Classes.Add("orangeDot");
            subheaderDomainErrorDot.Classes.Add("DomainError");
            subheaderDomainErrorDot.Bind(Visual.IsVisibleProperty, new Binding("HasClockDomainError"));
            subheaderNameGrid.Children.Add(subheaderDomainErrorDot);

            var subheaderName = new EditableFlyoutText
            {
                Name = "EditableFlyoutText_Subheader_ListenerName",
                Margin = new Thickness(0, 6, 0, 2),
            };
            nameScope.Register("EditableFlyoutText_Subheader_ListenerName", subheaderName);
            Grid.SetColumn(subheaderName, 1);
            subheaderName.Classes.Add("HeaderText");
            subheaderName.Classes.Add("WithToolTip");
            subheaderName.BindClass("ExtraFlyoutMargin", new Binding("HasClockDomainError"), null);
            subheaderName.Bind(EditableFlyoutText.TextProperty, new Binding("Name"));
            subheaderName.Bind(EditableFlyoutText.CollapsedTextProperty, new Binding("Name") { StringFormat = "Input - {0}" });
            subheaderNameGrid.Children.Add(subheaderName);

            var talkerGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,Auto,*"),
            };
            talkerGrid.Bind(Visual.IsVisibleProperty, new Binding("!HasDifferentStreams"));

            var differentSystemDot = new CircleItem
            {
                Margin = new Thickness(0, -1, 0, 0),
            };
            differentSystemDot.Classes.Add("NotVisibleByDefault");
            differentSystemDot.BindClass("fromDifferentSystem", new Binding("IsFromDifferentSystem"), null);
            talkerGrid.Children.Add(differentSystemDot);

            var identifyingDot = new CircleItem
            {
                Margin = new Thickness(0, -1, 0, 0),
            };
            identifyingDot.Classes.Add("Blinking");
            identifyingDot.Classes.Add("IdentifyingDot");
            identifyingDot.Bind(Visual.IsVisibleProperty, new Binding("Talker.IsIdentifying"));
            talkerGrid.Children.Add(identifyingDot);

            var talkerName = new TextBlock
            {
                Name = "TextBlock_TalkerName",
            };
            nameScope.Register("TextBlock_TalkerName", talkerName);
            talkerName.Classes.Add("BindingOrigin");
            talkerName.Classes.Add("WithToolTip");
            Grid.SetColumn(talkerName, 1);
            talkerName.Bind(TextBlock.TextProperty, new MultiBinding
            {
                StringFormat = "from {0} - {1}",
                Bindings =
                {
                    new Binding("Talker.Name"),
                    new Binding("TalkerStream.Name"),
                },
            });
            talkerGrid.Children.Add(talkerName);

            var showTalkerButton = new NavigliButton
            {
                Name = "xe_ShowTalkerButton",
                Margin = new Thickness(4, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            nameScope.Register("xe_ShowTalkerButton", showTalkerButton);
            Grid.SetColumn(showTalkerButton, 2);
            showTalkerButton.Classes.Add("Level1");
            showTalkerButton.Classes.Add("NavigationLinkButton");
            showTalkerButton.Bind(Button.CommandProperty, new Binding(nameof(ShowTalkerCommand)) { Source = this });
            showTalkerButton.Bind(Button.CommandParameterProperty, new Binding());
            showTalkerButton.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("Talker.IsNavigable"),
                    new Binding("!IsFromDifferentSystem"),
                },
            });
            talkerGrid.Children.Add(showTalkerButton);

            var subheaderPanel = new Panel
            {
                Children = { subheaderNameGrid, talkerGrid },
            };
            expander.SubheaderContent = subheaderPanel;

            // Expanded content
            var channels = new ItemsControl();
            channels.Bind(ItemsControl.ItemsSourceProperty, new Binding("Channels"));
            expander.ExpandedContent = channels;

            // Collapsed content
            var collapsedBox = new NavigliBox();
            collapsedBox.Classes.Add("CollapsedStream");
            collapsedBox.BindClass("differentStreams", new Binding("HasDifferentStreams"), null);
            collapsedBox.BindClass("isDistincted", new Binding("IsDistincted"), null);

            var collapsedHeader = new TextBlock();
            collapsedHeader.Bind(Visual.IsVisibleProperty, new Binding("!HasDifferentStreams"));
            collapsedHeader.Bind(TextBlock.TextProperty, new Binding("CollapsedName"));
            collapsedHeader.Classes.Add("CollapsedHeader");

            var differentStreamsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            };
            differentStreamsGrid.Bind(Visual.IsVisibleProperty, new Binding("HasDifferentStreams"));

            var differentStreamsText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Text = AppResources.Routing_Matrix_DifferentStreams,
            };
            differentStreamsText.Classes.Add("DifferentStreams");
            differentStreamsText.Bind(Visual.IsVisibleProperty, new Binding("HasDifferentStreams"));
            differentStreamsGrid.Children.Add(differentStreamsText);

            var unequalSign = new TextBlock();
            unequalSign.Classes.Add("Unequal");

            var unequalBadge = new Border
            {
                Width = 28,
                Height = 28,
                CornerRadius = new CornerRadius(14),
                Child = unequalSign,
            };
            Grid.SetColumn(unequalBadge, 1);
            unequalBadge.Bind(Border.BackgroundProperty, new DynamicResourceExtension("Purple4Brush"));
            differentStreamsGrid.Children.Add(unequalBadge);

            collapsedBox.Child = new Panel
            {
                Children = { collapsedHeader, differentStreamsGrid },
            };
            expander.CollapsedContent = collapsedBox;

            Content = expander;
        }

        /// <summary>
        /// Each setter that calls FindAppResource resolves its value once, when the style is built.
        /// The DynamicResourceExtension setters instead follow later changes to their resource.
        /// </summary>
        private void AddStyles()
        {
            // Editing does not start on click, only through the rename or edit commands. The edit
            // flyout is 30 high and as wide as this control. It is anchored at the top-left with
            // bottom-right gravity, shifted -8 vertically and -34 horizontally.
            Styles.Add(new Style(x => x.OfType<EditableFlyoutText>().Class("HeaderText"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Purple4Brush")),
                    new Setter(TemplatedControl.FontSizeProperty, 13d),
                    new Setter(TemplatedControl.FontFamilyProperty, FindAppResource("DefaultFontFamily")),
                    new Setter(EditableFlyoutText.IsEditOnClickEnabledProperty, false),
                    new Setter(EditableFlyoutText.CommandProperty, new Binding(nameof(RenameListenerStreamCommand)) { Source = this }),
                    new Setter(EditableFlyoutText.TextTrimmingProperty, new PrefixTextTrimmingExtension().ProvideValue(null)),
                    new Setter(EditableFlyoutText.FlyoutHeightProperty, 30d),
                    new Setter(EditableFlyoutText.FlyoutWidthProperty, new Binding("Bounds.Width") { Source = this }),
                    new Setter(EditableFlyoutText.FlyoutPlacementProperty, PlacementMode.AnchorAndGravity),
                    new Setter(EditableFlyoutText.FlyoutPlacementAnchorProperty, PopupAnchor.TopLeft),
                    new Setter(EditableFlyoutText.FlyoutPlacementGravityProperty, PopupGravity.BottomRight),
                    new Setter(EditableFlyoutText.FlyoutVerticalOffsetProperty, -8d),
                    new Setter(EditableFlyoutText.FlyoutHorizontalOffsetProperty, -34d),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("ExtraFlyoutMargin"))
                    {
                        // ExtraFlyoutMargin is set while HasClockDomainError is true, which is
                        // also when the warning dot takes the first column. The horizontal offset
                        // then moves 20 further left, from -34 to -54.
                        Setters =
                        {
                            new Setter(EditableFlyoutText.FlyoutHorizontalOffsetProperty, -54d),
                        },
                    },
                },
            });

            // Style for the collapsed summary text, which shows CollapsedName when the streams are
            // not different.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("CollapsedHeader"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontFamilyProperty, FindAppResource("DefaultFontFamily")),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                },
            });

            // Style for the talker line "from {0} - {1}". It uses prefix trimming and is capped at
            // 216 wide, so long talker names shorten instead of pushing the navigation button
            // away.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("BindingOrigin"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontFamilyProperty, FindAppResource("DefaultFontFamily")),
                    new Setter(TextBlock.TextTrimmingProperty, new PrefixTextTrimmingExtension().ProvideValue(null)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0)),
                    new Setter(Layoutable.MaxWidthProperty, 216d),
                },
            });

            // None of the elements built in InitializeComponent carries ExpandedName. The style
            // applies to any descendant TextBlock that adds the class. Its trimming extension sets
            // PrefixLength to 20, unlike the BindingOrigin style.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("ExpandedName"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontFamilyProperty, FindAppResource("DefaultFontFamily")),
                    new Setter(TextBlock.TextTrimmingProperty, new PrefixTextTrimmingExtension { PrefixLength = 20 }.ProvideValue(null)),
                    new Setter(Layoutable.MaxWidthProperty, 222d),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
                    new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0)),
                },
            });

            // Style for the "different streams" label shown inside the collapsed box.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("DifferentStreams"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontFamilyProperty, FindAppResource("DefaultFontFamily")),
                },
            });

            // Style for the collapsed summary box. Its height comes from an application resource,
            // and its RightTooth outline feature is also used by StreamChannel.
            Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("CollapsedStream"))
            {
                Setters =
                {
                    new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray3Brush")),
                    new Setter(Decorator.PaddingProperty, new Thickness(12, 10, 2, 10)),
                    new Setter(NavigliBox.CornerRadiusProperty, new CornerRadius(8)),
                    new Setter(NavigliBox.OutlineFeaturesProperty, NavigliBoxOutlineFeature.RightTooth),
                    new Setter(Layoutable.HeightProperty, FindAppResource("RoutingListenersStreamInputCollapsedItemHeight")),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class(":pointerover"))
                    {
                        // Hovering switches the background from Gray3 to Gray0.
                        Setters =
                        {
                            new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray0Brush")),
                        },
                    },
                },
            });

            // This selector requires both classes. When HasDifferentStreams is true, the collapsed
            // box gets an orange 1.2 border and an arrow cursor.
            Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("CollapsedStream").Class("differentStreams"))
            {
                Setters =
                {
                    new Setter(NavigliBox.BorderBrushProperty, new DynamicResourceExtension("Orange4Brush")),
                    new Setter(NavigliBox.BorderThicknessProperty, 1.2),
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                },
            });

            // Distincted boxes use Gray0, the same background as the hover state. The two states
            // therefore look alike.
            Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("CollapsedStream").Class("isDistincted"))
            {
                Setters =
                {
                    new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray0Brush")),
                },
            });

            // No element built here carries this class. It applies to any descendant Border that
            // adds StreamChannelBox.
            Styles.Add(new Style(x => x.OfType<Border>().Class("StreamChannelBox"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Gray3Brush")),
                },
            });

            // Channel boxes get their height from a resource separate from the collapsed box's
            // height.
            Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("StreamChannel"))
            {
                Setters =
                {
                    new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray0Brush")),
                    new Setter(NavigliBox.BorderBrushProperty, new DynamicResourceExtension("Gray2Brush")),
                    new Setter(NavigliBox.OutlineFeaturesProperty, NavigliBoxOutlineFeature.RightTooth),
                    new Setter(Layoutable.HeightProperty, FindAppResource("RoutingListenersStreamInputItemHeight")),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("isDistincted"))
                    {
                        // Being distincted and being hovered give the same Purple1 background.
                        Setters =
                        {
                            new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Purple1Brush")),
                        },
                    },
                    new Style(x => x.Nesting().Class(":pointerover"))
                    {
                        Setters =
                        {
                            new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Purple1Brush")),
                        },
                    },
                },
            });

            // Shares one warning tooltip between the header dot and the subheader dot, since both
            // carry the DomainError class.
            Styles.Add(new Style(x => x.OfType<CircleItem>().Class("DomainError"))
            {
                Setters =
                {
                    new Setter(ToolTip.TipProperty, AppResources.Routing_Listeners_Warning_ClockDomain),
                },
            });

            // The sign's text comes from the UnequalSign resource. It is centred inside the 28×28
            // badge, whose CornerRadius of 14 (half of 28) makes it a circle.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("Unequal"))
            {
                Setters =
                {
                    new Setter(TextBlock.TextProperty, FindAppResource("UnequalSign")),
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray0Brush")),
                    new Setter(TextBlock.FontSizeProperty, 20d),
                    new Setter(TextBlock.FontFamilyProperty, new FontFamily("Courier New")),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.ExtraLight),
                },
            });

            // The class chosen on a TextBlock picks which localized message it shows. Only this
            // class and the next two set Text.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("notMappedText"))
            {
                Setters =
                {
                    new Setter(TextBlock.TextProperty, AppResources.Routing_Matrix_NotMapped),
                },
            });

            // Same pattern as notMappedText, but with a different resource message.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("nonMilanText"))
            {
                Setters =
                {
                    new Setter(TextBlock.TextProperty, AppResources.Routing_Matrix_NonMilanDevice),
                },
            });

            // Same pattern again, showing the offline message.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("offlineText"))
            {
                Setters =
                {
                    new Setter(TextBlock.TextProperty, AppResources.Routing_Matrix_OfflineDevice),
                },
            });

            // An 8×8 Border with CornerRadius 4 (half its size) draws as a round gray dot.
            Styles.Add(new Style(x => x.OfType<Border>().Class("Signaling"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 8d),
                    new Setter(Layoutable.HeightProperty, 8d),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(4)),
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Gray4Brush")),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("isSignalPresent"))
                    {
                        // The dot turns green while the isSignalPresent class is set.
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Green4Brush")),
                        },
                    },
                },
            });
        }

        #endregion

        #nullable restore
    }
}
