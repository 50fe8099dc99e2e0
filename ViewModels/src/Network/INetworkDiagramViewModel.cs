using CommunityToolkit.Mvvm.Input;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Network;

/// <summary>
/// View model for the network diagram, with per-interface error counts and identify commands.
/// </summary>
public interface INetworkDiagramViewModel
{
   string Title { get; }

   bool IsFindDeviceFlyoutOpen { get; }

   int TotalPrimaryErrorsCount { get; }
   int TotalSecondaryErrorsCount { get; }

   /// <summary>
   /// Settable so the user can show or hide the secondary interface.
   /// </summary>
   bool DisplaySecondaryInterface { get; set; }

   IMainAppStateService AppState { get; }

   IAsyncRelayCommand<object?> IdentifyCommand { get; }
   IRelayCommand<object?> ConfirmErrorCommand { get; }

   /// <summary>
   /// How the diagram shows cable lengths: off, in meters or in feet.
   /// </summary>
   NetworkDiagramMeasurementMode MeasurementMode { get; }

   IRelayCommand<HotKeyCommandArgs?> ToggleIsFindDeviceFlyoutOpenHotKeyCommand { get; }
   IRelayCommand<HotKeyCommandArgs?> ReportZoomToFitCommand { get; }
   /// <summary>
   /// Confirms the errors of the selected devices, or all errors when none are selected.
   /// </summary>
   IRelayCommand<HotKeyCommandArgs?> ConfirmSelectedDevicesOrAllErrorCommand { get; }

   /// <summary>
   /// The view hands in how it shows the grand leader and a found device.
   /// </summary>
   void SetViewCommands(IAsyncRelayCommand? showGrandLeaderCommand, IAsyncRelayCommand<string>? findDeviceCommand);
}
