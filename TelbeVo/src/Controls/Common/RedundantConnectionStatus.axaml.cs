using Avalonia;
using Avalonia.Controls;
using System;
using System.Diagnostics.CodeAnalysis;

namespace TelbeVo.Controls.Common;

/// <summary>
/// Displays the status of the connection indicated by the ViewModel.
/// Supports single or redundant connection.
/// </summary>
public partial class RedundantConnectionStatus : UserControl
{
	#region Constants

	/// <summary>
	/// Class name of the medium-sized UI style.
	/// </summary>
	static private readonly string _style_Medium = "Medium";
	/// <summary>
	/// Class name of the miniature-sized UI style.
	/// </summary>
	static private readonly string _style_Miniature = "Miniature";

	#endregion // Constants

	#region Avalonia properties

	/// <summary>
	/// Backing store of the <see cref="ViewModel"/> property.
	/// </summary>
	public static readonly StyledProperty<ViewModels.Controls.IConnectionsStatusViewModel> ViewModelProperty =
		AvaloniaProperty.Register<RedundantConnectionStatus, ViewModels.Controls.IConnectionsStatusViewModel>(nameof(ViewModel));

	#endregion // Avalonia properties

	#region Object life cycle

	#region Construction

	/// <summary>
	/// Default constructor.
	/// </summary>
	public RedundantConnectionStatus()
	{
		// This creates xe_PrimaryIcon and xe_SecondaryIcon. InvalidateIconClasses needs them, so a
		// view-model must not be set before this call.
		InitializeComponent();
	}

	#endregion // Construction

	#endregion // Object life cycle

	#region Public properties

	/// <summary>
	/// The view-model of the connection state.
	/// </summary>
	[DisallowNull]
	public ViewModels.Controls.IConnectionsStatusViewModel ViewModel
	{
		get => GetValue<ViewModels.Controls.IConnectionsStatusViewModel>(ViewModelProperty);
		set => SetValue<ViewModels.Controls.IConnectionsStatusViewModel>(ViewModelProperty, value);
	}

	#endregion // Public properties

	#region Event handling

	#region ViewModelProperty changed handling

	/// <summary>
	/// Handles property changes. Checks the property for <see cref="ViewModelProperty"/>, and calls <see cref="_OnViewModelChanged(object)"/> if the <see cref="AvaloniaPropertyChangedEventArgs.NewValue"/> changed.
	/// </summary>
	/// <param name="e">Provides information of the event.</param>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// The base call runs first so Avalonia's own property handling is kept.
		base.OnPropertyChanged(e);
		// Assigning the same view-model again raises no refresh. Only a different instance, or a
		// change to or from null, reaches the handler.
		if (e.Property == ViewModelProperty && !Equals(e.OldValue, e.NewValue))
		{
			// NewValue may still be null, because DisallowNull only guides nullable analysis and
			// does not stop a null at run time.
			_OnViewModelChanged(e.NewValue);
		}
	}

	/// <summary>
	/// Called after <see cref="ViewModelProperty"/> changed.
	/// </summary>
	/// <param name="viewModel">The effective view-model.</param>
	private void _OnViewModelChanged(object? viewModel)
	{
		InvalidateIconClasses();
	}

	#endregion // ViewModelProperty changed handling

	/// <summary>
	/// Sets the logical state of pseudo-classes titled <see cref="_style_Medium"/> and <see cref="_style_Miniature"/> of the icon controls according to the actual state of the same pseudo-classes of this control.
	/// </summary>
	private void InvalidateIconClasses()
	{
		// This reads only this control's own Miniature class, and it runs only when the view-model
		// changes. If the class is added or removed later, the icons keep their old style until
		// the next view-model change.
		bool isSecondaryConnectionVisible = Classes.Contains(_style_Miniature);
		// Medium and Miniature are always set as opposite values, so each icon carries exactly one
		// of the two size classes.
		xe_PrimaryIcon.Classes.Set(_style_Medium, !isSecondaryConnectionVisible);
		xe_PrimaryIcon.Classes.Set(_style_Miniature, isSecondaryConnectionVisible);
		xe_SecondaryIcon.Classes.Set(_style_Medium, !isSecondaryConnectionVisible);
		xe_SecondaryIcon.Classes.Set(_style_Miniature, isSecondaryConnectionVisible);
	}

	#endregion // Event handling
}
