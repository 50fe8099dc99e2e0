using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    /// <summary>
    /// DragIndicator is a UI component that displays a drag indicator icon
    /// with an optional count value, used during drag-and-drop operations.
    /// 
    /// The control displays a circular indicator with an icon and optionally shows
    /// the number of items being dragged. When the IsInvalid property is true, it
    /// changes its background color and shows a blocked symbol to indicate that
    /// the drop operation is not allowed.
    /// </summary>
    public partial class DragIndicator : UserControl
    {
        /// <summary>
        /// Defines the Count property which represents the number of items being dragged.
        /// This value is displayed in a small circular badge to show how many items are selected.
        /// Default value is null.
        /// </summary>
        public static readonly StyledProperty<string> CountProperty
            = AvaloniaProperty.Register<DragIndicator, string>(nameof(Count));

        /// <summary>
        /// Defines the IsInvalid property which indicates whether the current drag operation is valid.
        /// When set to true, the indicator changes its background color to the InvalidBackground color
        /// to visually communicate that the drag operation cannot proceed.
        /// Default value is false.
        /// </summary>
        public static readonly StyledProperty<bool> IsInvalidProperty
            = AvaloniaProperty.Register<DragIndicator, bool>(nameof(IsInvalid));

        /// <summary>
        /// Defines the IsCountVisible property which controls whether the count badge is visible.
        /// The count badge shows the number of items being dragged.
        /// Default value is true.
        /// </summary>
        public static readonly StyledProperty<bool> IsCountVisibleProperty
            = AvaloniaProperty.Register<DragIndicator, bool>(nameof(IsCountVisible), true);

        /// <summary>
        /// Defines the IndicatorBackground property which determines the background color
        /// of the indicator circle for valid drag operations.
        /// Default value is Gray0Brush from the application resources.
        /// </summary>
        public static readonly StyledProperty<IBrush?> IndicatorBackgroundProperty
            = AvaloniaProperty.Register<DragIndicator, IBrush?>(nameof(IndicatorBackground), Application.Current?.FindResource("Gray0Brush") as IBrush);

        /// <summary>
        /// Defines the InvalidBackground property which determines the background color
        /// of the indicator circle when the drag operation is invalid.
        /// Default value is Orange4Brush from the application resources.
        /// </summary>
        public static readonly StyledProperty<IBrush?> InvalidBackgroundProperty =
            AvaloniaProperty.Register<DragIndicator, IBrush?>(nameof(InvalidBackground), Application.Current?.FindResource("Orange4Brush") as IBrush);

        /// <summary>
        /// Gets or sets the number of items being dragged.
        /// </summary>
        public string Count
        {
            // Count is a string, not a number, so callers format it themselves; with no value set
            // the badge's TextBlock shows empty text while the badge itself still shows.
            get => GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the current drag operation is invalid.
        /// </summary>
        public bool IsInvalid
        {
            // Only the XAML style selector DragIndicator[IsInvalid=True] reacts to this value,
            // switching the circle to InvalidBackground and the icon to the 18x18 block.svg;
            // nothing in this class reads it.
            get => GetValue(IsInvalidProperty);
            set => SetValue(IsInvalidProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the count badge is visible.
        /// </summary>
        public bool IsCountVisible
        {
            // This hides only the count badge; Count keeps its value while the badge is hidden.
            get => GetValue(IsCountVisibleProperty);
            set => SetValue(IsCountVisibleProperty, value);
        }

        /// <summary>
        /// Gets or sets the background of the indicator circle for valid drag operations.
        /// </summary>
        public IBrush? IndicatorBackground
        {
            // The default comes from Application.Current when the property is registered, so it is
            // null if no application exists yet or the Gray0Brush resource is missing, and later
            // theme changes do not update it.
            get => GetValue(IndicatorBackgroundProperty);
            set => SetValue(IndicatorBackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the background of the indicator circle for invalid drag operations.
        /// </summary>
        public IBrush? InvalidBackground
        {
            // The default is read once from Orange4Brush at registration, with the same null
            // result as IndicatorBackground when there is no application or no such resource.
            get => GetValue(InvalidBackgroundProperty);
            set => SetValue(InvalidBackgroundProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the DragIndicator class.
        /// Loads the XAML layout associated with this control.
        /// </summary>
        public DragIndicator()
        {
            // The XAML sets IsHitTestVisible to False so the indicator never takes pointer input,
            // which keeps drop targets under the cursor reachable during the drag.
            InitializeComponent();
        }
    }
}
