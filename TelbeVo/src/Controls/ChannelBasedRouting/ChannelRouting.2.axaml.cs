/*
 * Part of the channel routing user control: it exposes a close-view command stored in an Avalonia
 * property and a helper that puts keyboard focus on the talker channel filter box with its text
 * selected.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.ChannelBasedRouting;
using ViewModels.CommonObservables;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Controls.Shapes;
using NLog;
using Avalonia.Platform.Storage;
using Avalonia.Controls.Platform;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
	public ICommand CloseViewCommand
	{
		get => GetValue(CloseViewCommandProperty);
		set => SetValue(CloseViewCommandProperty, value);
	}

	private void FocusTalkerChannelFilter()
	{
		xe_TalkerChannelFilterTextBox.Focus();
		// Selecting everything lets the next keystroke replace the old filter instead of adding to
		// it.
		xe_TalkerChannelFilterTextBox.SelectAll();
	}
}
