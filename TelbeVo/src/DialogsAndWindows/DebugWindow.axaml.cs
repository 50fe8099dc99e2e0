/*
 * Debug window that flips a marker on one border and opens the EULA dialog modally, whose command
 * closes that dialog.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using TelbeVo.Startup;

namespace TelbeVo.DialogsAndWindows;

public partial class DebugWindow : Window
{
	public DebugWindow()
	{
		InitializeComponent();
	}

	private void ToggleHotKeyTestMarker()
	{
		// Tag serves as the flag: null means unmarked, so successive calls alternate between null
		// and true.
		bool wasMarked = xe_Border_hotkeyTest.Tag != null;
		xe_Border_hotkeyTest.Tag = wasMarked ? null : true;
	}

	private void ShowEulaDialog()
	{
		var dialog = new NavigliDialog();
		dialog.DataContext = StartupDialogHelper.CreateEulaDialogVM(new RelayCommand(() => dialog.Close()));
		dialog.ShowDialog(this);
	}
}
