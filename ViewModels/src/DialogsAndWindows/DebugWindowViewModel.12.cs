/*
 * Handles three debug-window actions: opening a picker dialog, setting a device's clock source and
 * blocking OS sleep; the last two show failures in an OK-only dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Immutable;
using Communication;
using Model;
using Model.Controller;
using ViewModels.DialogsAndWindows.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Utils;
using ViewModels.CommonObservables;

namespace ViewModels.DialogsAndWindows
{
	public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
	{

		private async Task ShowEntityModelPicker()
		{
			await this._entityModelPickerDialogService.ShowDialog();
		}

		private async Task SelectDefaultClockSource(object arg)
		{
			// Any argument that is not an ObservableDevice is ignored silently.
			if (arg is not ObservableDevice ldesc)
				return;
			try
			{
				// First() throws when the default domain has no clock sources, and that exception
				// reaches the catch and is shown to the user.
				var clockSource = ldesc.DefaultClockDomain.ClockSources.First();
				await ldesc.SelectClockSource(clockSource, SamplingRate.Freq.From96kHz);
			}
			catch (Exception ex)
			{
				await this._torvimexDialogService.ShowDialog(_ =>
				{
					_.Title = "Operation Failed";
					_.TopText = "Failed to set Device Clock Source";
					// Native errors get their code prefixed, e.g. code 5 gives "ERROR5: message".
					_.BottomText = ex switch
					{
						NativeException nex => $"ERROR{nex.ErrorCode}: {nex.Message}",
						_ => ex.Message
					};
					return _.With_OK_Button("OK");
				}, this._parentWindowTag);
			}
		}

		private async Task PreventOsSleep()
		{
			// Only NativeException is caught; other exceptions reach the caller.
			try
			{
				this._nativeService.PreventOsSleep();
				// Cleared only after the native call succeeds, so a failure leaves CanGoSleep
				// unchanged.
				this.CanGoSleep = false;
			}
			catch (NativeException ex)
			{
				await this._torvimexDialogService.ShowDialog(_ =>
				{
					_.Title = "Operation Failed";
					_.TopText = "Failed to prevent system sleep";
					_.BottomText = $"ERROR{ex.ErrorCode}: {ex.Message}";
					return _.With_OK_Button("OK");
				}, null);
			}
		}
	}
}
