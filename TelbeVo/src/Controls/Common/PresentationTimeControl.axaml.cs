/*
 * A user control whose settings are all Avalonia styled properties: a presentation-time view
 * model, a label-mirroring flag, button and icon sizes, and flyout placement and offsets. Each CLR
 * property only wraps GetValue and SetValue on its registered property, so a value set through
 * XAML, a style or a binding is the same value the property returns. The constructor loads the
 * control's markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using NLog;
using ViewModels;
using ViewModels.Controls;

namespace TelbeVo.Controls.Common;

public partial class PresentationTimeControl : UserControl
{
	/// <summary>
	/// Registered with no default, so the view model is null until a host sets or binds it.
	/// </summary>
	public static readonly StyledProperty<IPresentationTimeControlViewModel> ViewModelProperty =
		AvaloniaProperty.Register<PresentationTimeControl, IPresentationTimeControlViewModel>(
			nameof(ViewModel));
	/// <summary>
	/// No default is given, so this stays false unless a host sets it.
	/// </summary>
	public static readonly StyledProperty<bool> MirrorLabelProperty =
		AvaloniaProperty.Register<PresentationTimeControl, bool>(
			nameof(MirrorLabel));
	/// <summary>
	/// The button width defaults to 28 when no style or binding sets it.
	/// </summary>
	public static readonly StyledProperty<double> ButtonWidthProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(ButtonWidth), 28);
	public static readonly StyledProperty<double> ButtonHeightProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(ButtonHeight), 28);
	/// <summary>
	/// Icons default to 16 by 16, smaller than the 28 by 28 button default.
	/// </summary>
	public static readonly StyledProperty<double> IconWidthProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(IconWidth), 16);
	public static readonly StyledProperty<double> IconHeightProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(IconHeight), 16);
	/// <summary>
	/// With no default given, placement starts at default(PlacementMode), the enum's zero value.
	/// </summary>
	public static readonly StyledProperty<PlacementMode> FlyoutPlacementProperty =
		AvaloniaProperty.Register<PresentationTimeControl, PlacementMode>(
			nameof(FlyoutPlacement));
	/// <summary>
	/// Both flyout offsets default to 0.0.
	/// </summary>
	public static readonly StyledProperty<double> FlyoutHorizontalOffsetProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(FlyoutHorizontalOffset));
	public static readonly StyledProperty<double> FlyoutVerticalOffsetProperty =
		AvaloniaProperty.Register<PresentationTimeControl, double>(
			nameof(FlyoutVerticalOffset));

	/// <summary>
	/// Loads the control's markup; named elements from it exist only after this call.
	/// </summary>
	public PresentationTimeControl() => InitializeComponent();

	public IPresentationTimeControlViewModel ViewModel
	{
		get => GetValue(ViewModelProperty);
		set => SetValue(ViewModelProperty, value);
	}

	public bool MirrorLabel
	{
		get => GetValue(MirrorLabelProperty);
		set => SetValue(MirrorLabelProperty, value);
	}

	public double ButtonWidth
	{
		get => GetValue(ButtonWidthProperty);
		set => SetValue(ButtonWidthProperty, value);
	}

	public double ButtonHeight
	{
		get => GetValue(ButtonHeightProperty);
		set => SetValue(ButtonHeightProperty, value);
	}

	public double IconWidth
	{
		get => GetValue(IconWidthProperty);
		set => SetValue(IconWidthProperty, value);
	}

	public double IconHeight
	{
		get => GetValue(IconHeightProperty);
		set => SetValue(IconHeightProperty, value);
	}

	public PlacementMode FlyoutPlacement
	{
		get => GetValue(FlyoutPlacementProperty);
		set => SetValue(FlyoutPlacementProperty, value);
	}

	public double FlyoutHorizontalOffset
	{
		get => GetValue(FlyoutHorizontalOffsetProperty);
		set => SetValue(FlyoutHorizontalOffsetProperty, value);
	}

	public double FlyoutVerticalOffset
	{
		get => GetValue(FlyoutVerticalOffsetProperty);
		set => SetValue(FlyoutVerticalOffsetProperty, value);
	}
}
