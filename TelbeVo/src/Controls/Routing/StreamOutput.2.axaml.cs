using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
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
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Msagl.Layout.Layered;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Converters;
using TelbeVo.Extensions;
using TelbeVo.Services;
using TelbeVo.XamlUtils;
using Model.NodeParameters;
using Newtonsoft.Json.Linq;
using ViewModels.Common;
using ViewModels.Controls;
using ViewModels.RoutingParametersViewModels;
using PropertyChangedEventArgs = Avalonia.AvaloniaPropertyChangedEventArgs;

namespace TelbeVo.Controls.Routing;

// This class exposes properties and commands to update a DataModel.Routing.RoutingListenerStreamInputPair
//   This class can be constructed without a DataModel.Routing.RoutingListenerStreamInputPair. In that case you must
//       register an observable to notify about new values. Call `SubscribeNewListenerStreamInputPairDataModel` to 
//       register to such an observable.
// Can load either from node or a stream (meter).
// This control expects the stream to always be the same. It is ok to change the node.
public partial class StreamOutput : UserControl
{

    #region Dependency and Exposed Properties

    [ObservableAsDependencyProperty] public partial bool StreamHasSignal { get; internal set; }
    [ObservableAsDependencyProperty] public partial int StreamChannels { get; internal set; }
    [ObservableAsDependencyProperty] public partial int StreamChannelsCount { get; internal set; }
    [ObservableAsDependencyProperty] public partial Enumerating<uint> StreamIndices { get; internal set; }

    [ObservableAsDependencyProperty] public partial bool IsInvalid { get; internal set; }

    [ObservableAsDependencyProperty] public partial string? DisplayedName { get; internal set; }
    [ObservableAsDependencyProperty] public partial string? DisplayedCollapsedName { get; internal set; }
    [ObservableAsDependencyProperty] public partial string? DisplayedNodeName { get; internal set; }

    [ObservableAsDependencyProperty] public partial uint? MeterIndex { get; internal set; }
    /// <summary>
    /// Every change to this property is routed through ControlPropertyChanged. It drives both the
    /// pair observable and the rebuild of the node-ownership observable.
    /// </summary>
    [ObservableAsDependencyProperty] private partial DataModel.Routing.RoutingListenerStreamInputPair? _dataModel { get; set; }
    [ObservableAsDependencyProperty] public partial bool Collapsed { get; set; }
    [ObservableAsDependencyProperty] public partial bool CanCollapse { get; set; }
    [ObservableAsDependencyProperty] public partial uint? RecommandedPeakIndex { get; set; }
    [ObservableAsDependencyProperty] public partial double MaxHeight { get; set; }

    // Can be true if this model is indeed initialized with a pair
    [ObservableAsDependencyProperty] public partial bool TemplateInitialized { get; set; }

    // True if this pair is being shown with others 
    [ObservableAsDependencyProperty] public partial bool IsInASet { get; set; }

    [ObservableAsDependencyProperty] public partial bool IsSourceOfSet { get; set; }

    // The string header for any set of streams.
    [ObservableAsDependencyProperty] public partial string HeaderStringSet { get; set; }
    [ObservableAsDependencyProperty] public partial string HeaderColorHex { get; set; }

    [ObservableAsDependencyProperty] public partial string? LastCheckedIP { get; set; }

    /// <summary>
    /// This has no public setter, so the value can only be supplied through SetValue or a binding
    /// from the owner. The header and the solo-listener button bind to it with this control as the
    /// source.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ShowListenerCommandProperty =
        AvaloniaProperty.Register<StreamOutput, ICommand?>(nameof(ShowListenerCommand));

    public ICommand? ShowListenerCommand
    {
        get => GetValue(ShowListenerCommandProperty);
    }


    public static readonly StyledProperty<ICommand?> RenameTalkerStreamCommandProperty =
        AvaloniaProperty.Register<StreamOutput, ICommand?>(nameof(RenameTalkerStreamCommand));

    public ICommand? RenameTalkerStreamCommand
    {
        get => GetValue(RenameTalkerStreamCommandProperty);
    }


    // If this property is true, then the presentation time control will not be shown. 
    public static readonly StyledProperty<bool> RepresentsTalkerStreamOutputProperty =
        AvaloniaProperty.Register<StreamOutput, bool>(nameof(RepresentsTalkerStreamOutput));

    /// <summary>
    /// This has no public setter. The value is read through the styled property, typically set from
    /// XAML or a parent binding.
    /// </summary>
    public bool RepresentsTalkerStreamOutput
    {
        get => GetValue(RepresentsTalkerStreamOutputProperty);
    }

    /// <summary>
    /// This value is not assigned anywhere in this file. The presentation time control binds to
    /// PresentationTimeControlViewModel on the DataContext instead.
    /// </summary>
    private ReadOnlyPresentationTimeControlViewModel? RepresentationPresentationTimeControlViewModel { get; set; }

    #endregion

    #region Observable properties and incoming observables

    // Use this observable to subscribe to new observables of type IObservable<DataModel.Routing.RoutingListenerStreamInputPair>
    public BehaviorSubject<IObservable<DataModel.Routing.RoutingListenerStreamInputPair>>?
        NewListenerStreamOutputPairObservable { get; }

    // Register to this to register state changes in the node. The value of the property is true if the node does have at least one stream for the current output pair. 
    public IObservable<bool> IsNodeStreamId_ConnectedToStreamOutputObservable { get; private set; }

    #endregion


    #region Public Props and Accessors

    /// <summary>
    /// This is recomputed on each data model change, not on later StreamNodeId or StreamMeterIndex
    /// changes inside the same pair.
    /// </summary>
    public bool PartOfRoutingMatrix { get; internal set; }

    #endregion


    #region Layout

    /// <summary>
    /// Names set on the controls are not enough for lookups by name. The explicit NameScope at the
    /// end makes them resolvable through this control, including the nested style selectors that
    /// match by Name.
    /// </summary>
    private void InitializeComponent()
    {
        Name = "thisControl";

        Resources["DescriptionConverter"] = new DescriptionConverter();
        Resources["StreamCornerConverter"] = new StreamCornerConverter();
        Resources["MathAddConverter"] = new MathAddConverter();
        Resources["FirstOrNullConverter"] = new FirstOrNullConverter();
        Resources["IsEqualEnumConverter"] = new IsEqualEnumConverter();
        Resources["IsNotEqualEnumConverter"] = new IsNotEqualEnumConverter();

        Styles.Add(new Style(x => x.OfType<EditableFlyoutText>().Class("HeaderText"))
        {
            Setters =
            {
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Purple4Brush")),
                new Setter(TemplatedControl.FontSizeProperty, 13d),
                new Setter(TemplatedControl.FontFamilyProperty, FindStaticResource("DefaultFontFamily")),
                new Setter(EditableFlyoutText.TextTrimmingProperty, new PrefixTextTrimmingExtension().ProvideValue(null!)),
                new Setter(EditableFlyoutText.FlyoutHeightProperty, 30d),
                new Setter(EditableFlyoutText.FlyoutWidthProperty, new Binding("Bounds.Width") { Source = this }),
                new Setter(EditableFlyoutText.FlyoutPlacementProperty, PlacementMode.AnchorAndGravity),
                new Setter(EditableFlyoutText.FlyoutPlacementAnchorProperty, PopupAnchor.TopLeft),
                new Setter(EditableFlyoutText.FlyoutPlacementGravityProperty, PopupGravity.BottomRight),
                new Setter(EditableFlyoutText.FlyoutVerticalOffsetProperty, -8d),
                new Setter(EditableFlyoutText.FlyoutHorizontalOffsetProperty, -34d),
            }
        });

        Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("CollapsedStream"))
        {
            Setters =
            {
                new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray3Brush")),
                new Setter(Decorator.PaddingProperty, new Thickness(10, 10, 12, 10)),
                new Setter(NavigliBox.CornerRadiusProperty, new CornerRadius(8)),
                new Setter(NavigliBox.OutlineFeaturesProperty, NavigliBoxOutlineFeature.LeftVoid),
                new Setter(Layoutable.HeightProperty, FindStaticResource("RoutingTalkersStreamInputCollapsedItemHeight")),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("isDistincted"))
                {
                    Setters = { new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray0Brush")) }
                },
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    Setters = { new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray0Brush")) }
                },
            }
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("CollapsedHeader"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                new Setter(TextBlock.FontSizeProperty, 12d),
                new Setter(TextBlock.FontFamilyProperty, FindStaticResource("DefaultFontFamily")),
            }
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("HeaderBottomLine"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                new Setter(TextBlock.FontSizeProperty, 12d),
                new Setter(TextBlock.FontFamilyProperty, FindStaticResource("DefaultFontFamily")),
                new Setter(TextBlock.TextTrimmingProperty, new PrefixTextTrimmingExtension().ProvideValue(null!)),
                new Setter(Layoutable.MaxWidthProperty, 175d),
            }
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("ExpandedName"))
        {
            Setters =
            {
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                new Setter(Layoutable.MarginProperty, new Thickness(13, 0, 5, 0)),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                new Setter(TextBlock.FontSizeProperty, 12d),
                new Setter(TextBlock.FontFamilyProperty, FindStaticResource("DefaultFontFamily")),
                new Setter(TextBlock.TextTrimmingProperty, new PrefixTextTrimmingExtension { PrefixLength = 20 }.ProvideValue(null!)),
                new Setter(Layoutable.MaxWidthProperty, 190d),
            }
        });

        Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("ChannelNumber"))
        {
            Setters =
            {
                new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Gray1Brush")),
                new Setter(NavigliBox.OutlineFeaturesProperty, NavigliBoxOutlineFeature.LeftVoid),
                new Setter(NavigliBox.BorderBrushProperty, new DynamicResourceExtension("Gray3Brush")),
                new Setter(NavigliBox.BorderThicknessProperty, 1d),
            }
        });

        Styles.Add(new Style(x => x.OfType<NavigliBox>().Class("ChannelNumber").Class("isDistincted"))
        {
            Setters = { new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Purple2Brush")) }
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("StreamChannel"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Gray3Brush")),
                new Setter(Layoutable.HeightProperty, FindStaticResource("RoutingTalkersStreamInputItemHeight")),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("isDistincted"))
                {
                    Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Purple1Brush")) }
                },
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Purple1Brush")) }
                },
                new Style(x => x.Nesting().Class(":pointerover").Descendant().OfType<NavigliBox>().Class("ChannelNumber"))
                {
                    Setters = { new Setter(NavigliBox.BackgroundProperty, new DynamicResourceExtension("Purple2Brush")) }
                },
            }
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("ListenerName"))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, FindStaticResource("DefaultFontFamily")),
                new Setter(TextBlock.FontSizeProperty, 13d),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray6Brush")),
            }
        });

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
                    Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Green4Brush")) }
                },
            }
        });

        var descriptionConverter = FindStaticResource("DescriptionConverter") as IValueConverter;

        // Header
        var headerNameText = new EditableFlyoutText
        {
            Name = "EditableFlyoutText_Header_Name",
            [Grid.ColumnProperty] = 1,
            [!EditableFlyoutText.TextProperty] = new Binding("Name"),
            [!EditableFlyoutText.CollapsedTextProperty] = new Binding("Name") { StringFormat = "Output - {0}" },
            Margin = new Thickness(0, 6, 0, 2),
            Classes = { "HeaderText", "WithToolTip" },
            [!EditableFlyoutText.CommandProperty] = new Binding(nameof(RenameTalkerStreamCommand)) { Source = this },
            IsEditOnClickEnabled = false,
        };

        var headerContextFlyout = new NavigliFlyout
        {
            [!NavigliFlyout.CanOpenProperty] = new Binding("Node.IsEditable"),
            Content = new NavigliMenu
            {
                Items =
                {
                    new NavigliMenuItem
                    {
                        IconPath = "/Assets/Icons/edit.svg",
                        Header = TelbeVo.Properties.Resources.Routing_Talkers_Edit_Stream_Name,
                        Command = new RelayCommand(() => headerNameText.OpenFlyout()),
                        [!IsEnabledProperty] = new Binding("!IsPendingOperation")
                        {
                            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(MainWindow) }
                        },
                    }
                }
            }
        };

        // Subheader
        var listenerNameText = new TextBlock
        {
            Name = "TextBlock_Subheader_ListenerName",
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "HeaderBottomLine", "WithToolTip" },
        };

        var showSoloListenerButton = new NavigliButton
        {
            Name = "Button_ShowSoloListenerButton",
            Classes = { "Level1", "NavigationLinkButton", "ShowSoloListenerButtonVisibility" },
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            [!Button.CommandProperty] = new Binding(nameof(ShowListenerCommand)) { Source = this },
            [!Button.CommandParameterProperty] = new Binding("ConnectedListeners"),
            Margin = new Thickness(0),
            CornerRadius = new CornerRadius(8),
        };

        var singleListenerPanel = new StackPanel
        {
            Name = "StackPanel_Subheader_Single",
            [!IsVisibleProperty] = new Binding("ConnectedListeners.Count") { Converter = descriptionConverter, ConverterParameter = "Single" },
            Orientation = Orientation.Horizontal,
            Children =
            {
                new CircleItem
                {
                    Classes = { "fromDifferentSystem", "fromDifferentSystemVisibility" },
                    Margin = new Thickness(-2, -1, 5, 0),
                },
                listenerNameText,
                showSoloListenerButton,
            }
        };

        var filterButton = new NavigliToggleButton
        {
            Name = "FilterButton",
            HorizontalAlignment = HorizontalAlignment.Right,
            IconPath = "/Assets/Icons/filter.svg",
            Classes = { "Level1" },
        };

        var connectedListenersTable = new DataTable
        {
            [!DataTable.ItemsSourceProperty] = new Binding("ConnectedListeners"),
            Classes = { "DefaultDataTableStyle" },
            BorderThickness = new Thickness(0),
            SelectionMode = DataTableSelectionMode.None,
            SortingIndex = 0,
            [!DataTable.ShowFiltersProperty] = new Binding("IsChecked") { Source = filterButton },
            ColumnsDefinition =
            {
                new DataTableColumn
                {
                    Title = TelbeVo.Properties.Resources.Routing_Matrix_ConnectedListeners_ListenersColumnTitle,
                    Key = "Name",
                    Width = new GridLength(1, GridUnitType.Star),
                    SortingMemberPath = "Name",
                    FilteringMemberPath = "Name",
                    CellTemplate = new DataTemplate
                    {
                        DataType = typeof(ViewModels.Routing.RoutingListenerStreamPair),
                        Content = CreateConnectedListenerCellContent(),
                    },
                }
            }
        };

        var multipleListenersButton = new NavigliButton
        {
            Name = "Button_MultipleListeners",
            Classes = { "Level1", "NavigationLinkButton" },
            [Grid.ColumnProperty] = 1,
            [!IsVisibleProperty] = new Binding("ConnectedListeners.Count") { Converter = descriptionConverter, ConverterParameter = "Multi" },
            Margin = new Thickness(0, 0, 8, 0),
            Flyout = new NavigliFlyout
            {
                Width = 288,
                Height = 365,
                MinWidth = 224,
                MinHeight = 230,
                CanDrag = true,
                CanResize = true,
                Placement = PlacementMode.TopEdgeAlignedRight,
                Content = new DialogRoot
                {
                    Title = TelbeVo.Properties.Resources.Routing_Matrix_ConnectedListeners_Title,
                    CloseFlyoutOnCloseInvoked = true,
                    IsFooterVisible = false,
                    ExposeFlyoutDragHandle = true,
                    Cursor = new Cursor(StandardCursorType.Arrow),
                    TitleBarContent = filterButton,
                    Content = connectedListenersTable,
                }
            }
        };

        var subheader = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            Margin = new Thickness(8, 0, 0, 0),
            Styles =
            {
                new Style(x => x.OfType<StackPanel>().Name("StackPanel_Subheader_Single").PropertyEquals(IsVisibleProperty, true))
                {
                    Children =
                    {
                        new Style(x => x.Nesting().Descendant().OfType<TextBlock>().Name("TextBlock_Subheader_ListenerName"))
                        {
                            Setters =
                            {
                                new Setter(TextBlock.TextProperty, new MultiBinding
                                {
                                    StringFormat = TelbeVo.Properties.Resources.Routing_Matrix_ListenerDescription_Single,
                                    Bindings =
                                    {
                                        new Binding("ConnectedListeners[0].Listener.Name"),
                                        new Binding("ConnectedListeners[0].Stream.Name"),
                                    }
                                })
                            }
                        },
                        new Style(x => x.Nesting().Descendant().OfType<NavigliButton>().Class("ShowSoloListenerButtonVisibility"))
                        {
                            Setters = { new Setter(IsVisibleProperty, new Binding("!ConnectedListeners[0].IsFromDifferentSystem")) }
                        },
                        new Style(x => x.Nesting().Descendant().OfType<CircleItem>().Class("fromDifferentSystemVisibility"))
                        {
                            Setters = { new Setter(IsVisibleProperty, new Binding("ConnectedListeners[0].IsFromDifferentSystem")) }
                        },
                    }
                }
            },
            Children =
            {
                new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    [!IsVisibleProperty] = new Binding("ConnectedListeners.Count") { Converter = descriptionConverter, ConverterParameter = "Multi" },
                    Text = TelbeVo.Properties.Resources.Routing_Matrix_ListenerDescription_Multi,
                    Classes = { "HeaderBottomLine", "WithToolTip" },
                },
                new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    [!IsVisibleProperty] = new Binding("ConnectedListeners.Count") { Converter = descriptionConverter, ConverterParameter = "None" },
                    Text = TelbeVo.Properties.Resources.Routing_Matrix_ListenerDescription_None,
                    Classes = { "HeaderBottomLine", "WithToolTip" },
                },
                singleListenerPanel,
                multipleListenersButton,
            }
        };

        // Side content
        var presentationTimeControl = new PresentationTimeControl
        {
            [!PresentationTimeControl.ViewModelProperty] = new Binding("PresentationTimeControlViewModel"),
            FlyoutPlacement = PlacementMode.TopEdgeAlignedRight,
            MirrorLabel = true,
        };

        // Collapsed content
        var collapsedBox = new NavigliBox
        {
            Classes = { "CollapsedStream" },
            Child = new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("CollapsedName"),
                Classes = { "CollapsedHeader" },
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
            }
        };
        collapsedBox.BindClass("isDistincted", new Binding("IsDistincted"), null!);

        // Expanded content
        var channelsItems = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Channels"),
            ItemsPanel = new ItemsPanelTemplate { Content = CreateChannelsPanelContent() },
            ItemTemplate = new DataTemplate { Content = CreateChannelItemContent() },
        };

        var expander = new NavigliExpander
        {
            [!Expander.IsExpandedProperty] = new Binding("IsExpanded"),
            [!NavigliExpander.CanExpandProperty] = new Binding("CanExpand"),
            ExpanderChevronMargin = new Thickness(8, 0, 8, 0),
            HeaderContextFlyout = headerContextFlyout,
            Header = new Panel { Children = { headerNameText } },
            SubheaderContent = subheader,
            HeaderSideContent = presentationTimeControl,
            CollapsedContent = collapsedBox,
            ExpandedContent = channelsItems,
        };
        expander[NavigliExpander.HeaderHeightProperty] = FindStaticResource("RoutingTalkersStreamInputHeaderHeight");

        Content = expander;

        var nameScope = new NameScope();
        nameScope.Register("thisControl", this);
        nameScope.Register("EditableFlyoutText_Header_Name", headerNameText);
        nameScope.Register("StackPanel_Subheader_Single", singleListenerPanel);
        nameScope.Register("TextBlock_Subheader_ListenerName", listenerNameText);
        nameScope.Register("Button_ShowSoloListenerButton", showSoloListenerButton);
        nameScope.Register("Button_MultipleListeners", multipleListenersButton);
        nameScope.Register("FilterButton", filterButton);
        NameScope.SetNameScope(this, nameScope);
    }

    /// <summary>
    /// The control's own resource tree is searched first, then the application resources. The
    /// result is null if the key exists in neither, and null is then passed into setters unchanged.
    /// </summary>
    private object? FindStaticResource(string key) =>
        this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);

    #endregion


    #region (Dis)Connecting (Stream/Node/Etc.) && Reacting

    /// <summary>
    /// InitializeComponent must run before PropertyChanged is hooked, because it registers the name
    /// scope and the resources that the styles and bindings look up.
    /// </summary>
    public StreamOutput()
    {
        InitializeComponent();

        PropertyChanged += ControlPropertyChanged;


        SetupEditHeaderButton();

        // If this control is used in a different context, that creates one instance of this control
        //   this property will be reassigned.
        //   See external assignment of `NewListenerStreamOutputPairObservableSubject`.
        NewListenerStreamOutputPairObservable = new(Observable.Empty<DataModel.Routing.RoutingListenerStreamInputPair>());

        // Not in the source code generator because we don't have a root observable. 
        IsNodeStreamId_ConnectedToStreamOutputObservable = Observable.Return(false);
    }

    /// <summary>
    /// This disposes only the Disposables container. UserControl does not implement IDisposable
    /// here, so the owner must call this method explicitly.
    /// </summary>
    public void Dispose() => Disposables.Dispose();

    private void ControlPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {

        // This runs before the TemplateInitialized check below, so the pair observable and
        // PartOfRoutingMatrix are updated before the node-ownership observable is rebuilt from the
        // same DataModel.
        if (e.Property == DataModel_Property)
        {
            // A missing or differently typed old or new value becomes null rather than throwing,
            // so clearing the data model still reaches HandleDataModelChanged.
            var oldS = e.OldValue.ForceCastOrDefault<DataModel.Routing.RoutingListenerStreamInputPair>();
            var newS = e.NewValue.ForceCastOrDefault<DataModel.Routing.RoutingListenerStreamInputPair>();
            HandleDataModelChanged(oldS, newS);
        }

        // TemplateInitialized is re-evaluated when the data model changes too, because the
        // combined observable built there reads DataModel directly and has to be rebuilt against
        // the new pair.
        if ((e.Property == TemplateInitializedProperty) 
            || (e.Property == DataModel_Property))
        {
            HandleTemplateInitializedChanged(TemplateInitialized);
        }
    }

    /// <summary>
    /// A new observable is pushed on every data model change. Subscribers of the BehaviorSubject
    /// are expected to switch to the latest one. Null pairs are filtered out, so clearing DataModel
    /// emits nothing downstream.
    /// </summary>
    private void HandleDataModelChanged(DataModel.Routing.RoutingListenerStreamInputPair? oldValue, DataModel.Routing.RoutingListenerStreamInputPair? newValue)
    {
        // The purpose is to let NewListenerStreamOutputPairObservableSubject track the changes of this control and nothing more.
        NewListenerStreamOutputPairObservable?.OnNext(this.WhenPropertyChanged(nameof(DataModel))
            .Select(v => v.NewValueAs<DataModel.Routing.RoutingListenerStreamInputPair>())
            .Where(v => v is not null)
            .NotNull());

        // The pair counts as part of the routing matrix if it names either a stream node or a
        // meter index. When DataModel is null, both checks are null and the result is false.
        PartOfRoutingMatrix = DataModel?.StreamNodeId is not null || DataModel?.StreamMeterIndex is not null;
    }


    /// <summary>
    /// Returning early leaves IsNodeStreamId_ConnectedToStreamOutputObservable at the value set in
    /// the constructor, which is Observable.Return(false). Subscribers therefore see a single
    /// false.
    /// </summary>
    private void HandleTemplateInitializedChanged(bool value)
    {
        // We can be sure that there's no `IsNodeStreamId_ConnectedToStreamOutputObservable` because since we don't display them 
        //  in this control then the source would not know about any connection. Defaults are fine.
        if (!TemplateInitialized || DataModel is null)
            return;

        // This observable will emit:
        //    false -> When we switch the node to no node for which the pair does not represent a stream
        //    false or true (See SwitchAlgo) -> When we switch the node to a node (could be a different one or the same one as the current one) 
        //        that is the node for which the pair represents a stream
        //    true -> If the node we are on is the same node as the node of the output stream and the stream changes to the 
        //        one that belongs to the node we are on
        //    false -> If the node we are on is the same node as the node of the output stream and the stream changes to a 
        //        stream that is not the stream that belongs to the node we are on
        IsNodeStreamId_ConnectedToStreamOutputObservable =
            Observable.CombineLatest(DataModel.WhenPropertyChanged(nameof(DataModel.StreamNodeId))
                                .Select(v => v.NewValueAs<uint?>()),
                            // Yes, the observable is from a node, but the node does not always correspond to one contained 
                            //   in the observable.
                            DataModel.StreamNodeIdNodeObservable,
                            // This value can be null, in that case we expect that to be the same for
                            //   `StreamNodeIdNodeObservable`.
                            DataModel.StreamStreamSourceIdObservable,
                            (streamNodeId, nodeObservable, streamObservable) =>
                            {
                                // This stays null only if neither branch below assigns it. The
                                // return statement then falls back to a single null, which
                                // SkipWhile drops.
                                IObservable<bool?>? output = null;
                                // When the switch in the outer observable switches to a node...
                                // The node, the `nodeObservable` is holding on to might not be the correct one. So we carefully switch
                                //   observables.

                                // When the stream changes streams
                                _forceUpdateFlag.OnNext(System.Reactive.Unit.Default);
                                // The node id is compared against the node's first UniqueIdString,
                                // read synchronously with Wait. Only on a match is the live node
                                // observable followed. On a mismatch the result stays false until
                                // a later emission of the outer CombineLatest.
                                if (nodeObservable is not null)
                                {
                                    // The string identifier of the node corresponds to the same node as `nodeObservable`.
                                    // That is desired or if the stream changed to another stream that belongs to the same node.
                                    if (streamNodeId == nodeObservable.Select(v => v?.UniqueIdString).Take(1).Wait())
                                        output = nodeObservable.Select(v => (bool?)(streamNodeId == v?.UniqueIdString));
                                    // `nodeObservable` does not correspond to the string identifier. Either the
                                    //  observable is null or the new string identifier corresponds to a node but we just 
                                    //   don't know yet which node that is. We return false until
                                    //   we know for sure.
                                    else
                                        output = Observable.Return<bool?>(false);
                                }
                                // There's no node
                                else
                                {
                                    // With no node, true is produced only if the stream's first Id
                                    // equals the pair's StreamStreamSourceId and the pair has no
                                    // StreamNodeId. Otherwise null is produced, which the
                                    // downstream SkipWhile ignores.
                                    output =
                                    streamForCurrentPairIsvalid(streamObservable, DataModel.StreamStreamSourceId) && DataModel.StreamNodeId is null
                                    // We need to do this as the last check of the stream changes and node is still not there. we lose the node.
                                    ? Observable.Return<bool?>(true)
                                    : Observable.Return<bool?>(null);
                                }

                                // This is a workaround because for some reason the output false value is not being published promptly sometimes
                                //   by some observable and we need that value. 
                                // Here we enfore a false value regardless.
                                return Observable.Return<bool?>(false).Concat(output != null ? output : Observable.Return<bool?>(null));

                                // Take(1).Wait() blocks the calling thread until the stream
                                // observable yields its first value. A stream observable that
                                // never emits would stall the CombineLatest selector here. A null
                                // observable counts as invalid.
                                static bool streamForCurrentPairIsvalid(IObservable<StreamSource?>? streamObservableInner, uint? streamId)
                                {
                                    var output = streamObservableInner is not null
                                                    && streamObservableInner.Select(v => v?.Id).Take(1).Wait() == streamId;
                                    return output;
                                }
                            })
                         .Switch()
                         .SkipWhile(v => v is null)
                         .Take(2) // We do _always_ expect false to be emitted first and then true
                         .Select(v => v is true) // observable is of type IObservable<bool?>. We convert bool? to bool.
                         ;
    }

    private void SetupEditHeaderButton()
    {

    }

    #endregion

}
