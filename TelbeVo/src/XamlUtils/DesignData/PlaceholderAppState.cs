/*
 * Placeholder app state for the designer; the MVVM toolkit generates notifying properties from the
 * four flag fields.
 */
namespace TelbeVo.XamlUtils.DesignData;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.Services.Interfaces;

public partial class PlaceholderAppState : ObservableObject, IMainAppStateService
{
	// Events.
	public event System.EventHandler<AppModeChangingEventArgs>? AppModeChangeRequested;
	public event System.EventHandler<AppProcessingChangedEventArgs>? ProcessingStateChanged;
	// Properties.
	[ObservableProperty] private bool _isOnlineMode;
	/// <summary>
	/// Nothing keeps this flag opposite to the online flag; each is set on its own.
	/// </summary>
	[ObservableProperty] private bool _isOfflineMode;
	[ObservableProperty] private bool _isOperationModeChangeInProgress;
	[ObservableProperty] private bool _isProcessing;
}
