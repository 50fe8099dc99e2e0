/*
 * User control with two styled command properties. Both are registered once in the static
 * constructor, with a one-way default binding, so a bound command flows into the control and is
 * never written back.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using System.Windows.Input;

namespace TelbeVo.Controls.Network.DiagramBoxes
{
	public partial class TalkerBox : UserControl
	{
		/// <summary>
		/// The fields must be assigned here, before any instance exists, because each instance
		/// reads and writes its values through these registrations.
		/// </summary>
		static TalkerBox()
		{
			ErrorCircleCommandProperty =
				AvaloniaProperty.Register<TalkerBox, ICommand?>(nameof(ErrorCircleCommand), defaultBindingMode: BindingMode.OneWay);

			IdentifyCommandProperty =
				AvaloniaProperty.Register<TalkerBox, ICommand?>(nameof(IdentifyCommand), defaultBindingMode: BindingMode.OneWay);
		}

		public TalkerBox()
		{
			InitializeComponent();
		}

		public static readonly StyledProperty<ICommand?> ErrorCircleCommandProperty;

		/// <summary>
		/// Setting null is allowed because the stored type is ICommand?; the getter can therefore
		/// return null.
		/// </summary>
		[AllowNull]
		public ICommand ErrorCircleCommand
		{
			get => GetValue(ErrorCircleCommandProperty);
			set => SetValue(ErrorCircleCommandProperty, value);
		}

		public static readonly StyledProperty<ICommand?> IdentifyCommandProperty;

		/// <summary>
		/// Like ErrorCircleCommand, this accepts and can return null.
		/// </summary>
		[AllowNull]
		public ICommand IdentifyCommand
		{
			get => GetValue(IdentifyCommandProperty);
			set => SetValue(IdentifyCommandProperty, value);
		}

	}
}
