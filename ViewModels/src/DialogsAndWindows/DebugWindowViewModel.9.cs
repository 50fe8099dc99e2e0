/*
 * Mirrors the monitoring service's devices and raw connections into observable collections for a
 * debug window, and exposes commands that toggle monitoring and OS sleep prevention, tear down
 * selected connections, identify open devices and raise sample exceptions that end in an
 * operation-failed dialog. The constructor stores the services, wraps the current snapshots, then
 * builds the language selection, the chequered pieces and the event date table in that order. The
 * pieces array is re-subscribed in the generated changing and changed hooks, so every IsChecked
 * change refreshes the checked count, its label and Info. Event handlers here push their updates
 * onto the UI thread through the dispatcher service.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model;
using Model.Controller;
using Model.FeatureFlags;
using Model.StreamConnections;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    public DebugWindowViewModel(IMonitoringService monitoringService,
					            INativeService nativeService, 
					            IDispatcherService dispatcherService,
					            IFileService fileService, 
					            IRequestsService requestsService, 
					            ISettingsService settingsService, 
					            IValidationService validationService, 
					            ITeachingTipsService teachingTipsService, 
					            ITorvimexDialogService torvimexDialogService,
					            ISoundsService soundsService,
					            IPairingService pairingService,
					            IMultiSelectionService multiSelectionService,
					            IFeatureFlagsService featureFlagsService)
    {
	    _monitoringService = monitoringService;
	    _nativeService = nativeService;
	    _dispatcherService = dispatcherService;
	    _fileService = fileService;
	    _requestsService = requestsService;
	    _settingsService = settingsService;
	    _validationService = validationService;
	    _teachingTipsService = teachingTipsService;
	    _torvimexDialogService = torvimexDialogService;
	    _soundsService = soundsService;
	    _pairingService = pairingService;
	    _multiSelectionService = multiSelectionService;
	    _featureFlagsService = featureFlagsService;
	    
	    // Each model device and connection is wrapped in a new observable object once, from the
	    // snapshot the monitoring service holds at construction time.
	    Devices = new ObservableCollection<ObservableDevice>(_monitoringService.Devices.Select(d => new ObservableDevice(d)));
	    RawConnections = new ObservableCollection<ObservedConnection>(_monitoringService.RawConnections.Select(c => new ObservedConnection(c)));
	    TearDownCommand = new AsyncRelayCommand(TearDown);
	    SendCommandToActiveDevicesCommand = new AsyncRelayCommand(SendCommandToActiveDevices);
	    TriggerDiskFullExceptionCommand = new RelayCommand(TriggerDiskFullException);
	    TriggerNativeExceptionCommand = new RelayCommand(TriggerNativeException);
	    TriggerConnectionAbortedExceptionCommand = new RelayCommand(TriggerConnectionAbortedException);
	    Support = new ObservableSupportOperatorRequestViewModel(requestsService);
	    Debug = new ObservableDebugDetailsViewModel(settingsService);
	    SetFortunaItems();
	    SetChocoItems();
	    // Must run before GetEvents, which indexes this dictionary for every event and would fail
	    // on a null field.
	    _eventsDateDictionary = GetEventsDateDictionary();
	    OnlineEvents = GetEvents();
	    MonitoringIsEnabled = _monitoringService.MonitoringIsEnabled;
    }

    [ObservableProperty]
    private ChocoPiece[] _chocoPieces = Array.Empty<ChocoPiece>();

    /// <summary>
    /// Fixed at 64 so SetChocoItems can treat the pieces as an 8 by 8 grid, using i / 8 as the row.
    /// </summary>
    public int ChocoPiecesCount => 64;
    /// <summary>
    /// Plain property with no change notification; SetChocoItems and OnChocoPieceChanged write it
    /// as text.
    /// </summary>
    public string ChocoPiecesCheckedCountLabel { get; set; } = "n/a";

    /// <summary>
    /// Only pieces whose IsChecked is true are counted; false and null both count as unchecked.
    /// </summary>
    public int ChocoPiecesCheckedCount
		=> ChocoPieces.Count(p => p.IsChecked == true);

    public IAsyncRelayCommand TearDownCommand { get; }
    
    public IAsyncRelayCommand SendCommandToActiveDevicesCommand { get; }
    
    public IRelayCommand TriggerDiskFullExceptionCommand { get; }
    
    public IRelayCommand TriggerNativeExceptionCommand { get; }
    
    public IRelayCommand TriggerConnectionAbortedExceptionCommand { get; }

    [RelayCommand]
    private async Task TurnOn()
    {
	    MonitoringIsEnabled = true;
    }
    
    [RelayCommand]
    private async Task TurnOff()
    {
	    MonitoringIsEnabled = false;
    }

    [RelayCommand]
    private async Task Grant()
    {
	    // CanGoSleep is cleared only after the native call returns; there is no catch here, so a
	    // throw leaves the flag as it was.
	    _nativeService.IssueOsSleepPrevention();
	    CanGoSleep = false;
    }
    
    [RelayCommand]
    private async Task Drop()
    {
	    try
	    {
		    // If revoking throws a NativeException, CanGoSleep keeps its old value and the error
		    // is shown in a dialog that offers clipboard copy.
		    _nativeService.RevokeOsSleepPrevention();
		    CanGoSleep = true;
	    }
	    catch (NativeException ex)
	    {
		    await _torvimexDialogService.ShowDialog(dialog => dialog.UseOperationFailedDialogTemplate(ex, clipboard: true).Build(), null);
	    }
    }
    
    [RelayCommand]
    private static async Task Halt()
    {
	    NativeService.CloseApplication();
    }
    
    [RelayCommand]
    private void SetFortunaLanguage()
    {
	    // Uses the backing field of the selected language; the restart is what brings the new
	    // culture into effect.
	    _settingsService.SetCulture(_fortunaLanguageSelectedItem);
	    _settingsService.RestartApplication();
    }
    
    [RelayCommand]
    private static async Task CreateStackOverflow()
    {
    }

    [RelayCommand]
    private Task Simulate404()
	=> _monitoringService.UpdateDevicesSnapshot(simulate: true);

    [RelayCommand]
    private async Task CreateException()
    {
		try
		{
			Exception? ex = new();
			throw ex;
		}
		catch (Exception ex)
		{
			// The caught exception is captured by the lambda and shown later on the UI thread;
			// when the dispatcher is null, no dialog appears.
			_dispatcherService?.EnqueueOnUiThread(
				() => _torvimexDialogService.ShowDialog(
					dialog => dialog.UseOperationFailedDialogTemplate(ex).Build(),
					null));
		}
    }
    
    [RelayCommand]
    private async Task TeardownConnection()
    {
	    // Each selected connection is torn down with a reason that includes the current Info text.
	    // The selection is then cleared, so the torn-down items do not stay selected.
	    foreach (ObservedConnection connection in _selectedConnections)
	    {
		    connection.UnderlyingConnection.TearDown(new ConnectionTearDownEventArgs($"Debug - {Info}"));
	    }
	    _multiSelectionService.ClearSelection(SelectionContexts.DebugRawConnections);
    }

    private async Task SendCommandToActiveDevices()
    {
	    // Returns at once when an operation is already running, so a second click is dropped
	    // rather than queued.
	    if (await _monitoringService.Processing.IsProcessingAsync().ConfigureAwait(false))
	    {
		    return;
	    }

	    await _monitoringService
		    .Processing
		    .Execute(
			    async (ct) =>
			    {
					ct.ThrowIfCancellationRequested();

					// A device counts as active only when its Connection is non-null and open.
					List<IDevice> activeDevices = _monitoringService.Devices.Where(d => d.Connection is { IsOpen: true }).ToList();

					// The dialog is queued but the lambda goes on; with an empty list,
					// Task.WhenAll completes at once.
					if (activeDevices.Count == 0)
					{
					    _dispatcherService?.EnqueueOnUiThread(
						     () => _torvimexDialogService.ShowDialog(
							     dialog => dialog
								     .UseOperationFailedDialogTemplate(new InvalidOperationException("No devices are active."))
								     .Build()));
					}

					await Task.WhenAll(activeDevices.Select(d => d.Identify())).ConfigureAwait(false);
			    })
		    .ConfigureAwait(false);
    }
    
    private void TriggerConnectionAbortedException()
    {
	    try
	    {
		    // Thrown and caught locally so the dialog receives a real exception with a stack
		    // trace.
		    throw new CommunicationException("Connection aborted.");
	    }
	    catch (Communication.Exceptions.CommunicationException ex)
	    {
		    _dispatcherService?.EnqueueOnUiThread(() => _torvimexDialogService.ShowDialog(dialog => dialog.UseOperationFailedDialogTemplate(ex).Build(), null));
	    }
    }
    
    private void TriggerDiskFullException()
    {
	    try
	    {
		    var path = AppSettings.DevicesSnapshotPath;
		    
		    // When the parent directory cannot be created, the DirectoryNotFoundException, which
		    // names that directory, lands in the same catch as a failed write.
		    if (!_fileService.TryEnsureParentDirectoryExists(path, out string? directory))
		    {
			    throw new DirectoryNotFoundException($"Directory '{directory}' does not exist and could not be created.");
		    }

		    _fileService.AcquireFileReadWriteExchanger(path).Write("Debug entry");
	    }
	    catch (Exception ex)
	    {
		    _dispatcherService?.EnqueueOnUiThread(() => _torvimexDialogService.ShowDialog(dialog => dialog.UseOperationFailedDialogTemplate(ex, clipboard: true).Build(), null));
	    }
    }
    
    private void TriggerNativeException()
    {
	    try
	    {
		    _nativeService.ThrowSystemExceptionFromHResult();
	    }
	    catch (NativeException ex)
	    {
		    _dispatcherService?.EnqueueOnUiThread(() => _torvimexDialogService.ShowDialog(dialog => dialog.UseOperationFailedDialogTemplate(ex, clipboard: true).Build(), null));
	    }
    }
    
    private async Task TearDown() => _monitoringService.TurnOff();

    private void SetFortunaItems()
    {
	    // First throws if no string resource matches the current culture name.
	    FortunaLanguageSelectedItem = _settingsService
		    .Strings.First(r => _settingsService.Culture.Name == r.Culture.Name).Culture.Name;
    }
    
    private void SetChocoItems()
    {
	    // Resets the old pieces to null before they are replaced. In the constructor the array is
	    // still empty, so this loop does nothing.
	    foreach (ChocoPiece chocoPiece in ChocoPieces)
	    {
		    chocoPiece.IsChecked = null;
	    }
	    
	    // Checkerboard: i = 0 is row 0, so (0 + 0) % 2 = 0 and it is true; i = 8 is row 1, so 9 %
	    // 2 = 1 and it is false. That gives 32 of 64 checked. The assignment runs the changing and
	    // changed hooks.
	    ChocoPieces = Enumerable.Range(0, ChocoPiecesCount).Select(i => new ChocoPiece
	    {
		    IsChecked = (i + i / 8) % 2 == 0
	    }).ToArray();

	    ChocoPiecesCheckedCountLabel = ChocoPiecesCheckedCount.ToString();
    }

    partial void OnChocoPiecesChanging(ChocoPiece[] oldValue, ChocoPiece[] newValue)
    {
	    // ChocoPiecesCheckedCount is derived from this array, so its Changing notice must come
	    // before the array is swapped.
	    OnPropertyChanging(nameof(ChocoPiecesCheckedCount));
	    
	    foreach (ChocoPiece chocoPiece in oldValue)
	    {
		    // Unsubscribing keeps replaced pieces from still driving the count after they leave
		    // the array.
		    chocoPiece.PropertyChanged -= OnChocoPiecePropertyChanged;
	    }
    }

    partial void OnChocoPiecesChanged(ChocoPiece[] newValue)
    {
	    foreach (var chocoPiece in newValue)
	    {
		    chocoPiece.PropertyChanged += OnChocoPiecePropertyChanged;
	    }

	    OnChocoPieceChanged();
    }

    private void OnChocoPiecePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
	    // Only IsChecked changes affect the count; other property names are ignored.
	    if (e.PropertyName == nameof(ChocoPiece.IsChecked))
	    {
		    OnChocoPieceChanged();
	    }
    }

    private void OnChocoPieceChanged()
    {
	    // Raises the count notice, then refreshes the label, then signals Info, which reads the
	    // count.
	    OnPropertyChanged(nameof(ChocoPiecesCheckedCount));
	    ChocoPiecesCheckedCountLabel = ChocoPiecesCheckedCount.ToString();
	    OnPropertyChanged(nameof(Info));
    }
    
	/// <summary>
	/// Adds two entries per event, keyed (Source, e) and (Target, e). Source entries always hold
	/// default(DateTime), and Target entries hold AssignedDate truncated to midnight, or the
	/// default when it is null. The ordering does not change the lookups. A duplicate event in
	/// _events makes ToDictionary throw.
	/// </summary>
	private Dictionary<(DebugDnDDate, DebugDnDEvent), DateTime> GetEventsDateDictionary() =>
		
			_events.Select(e => (From: DebugDnDDate.Source, Till: e.AssignedDate, Event: e))
	    		.Concat(_events.Select(e => (From: DebugDnDDate.Target, Till: e.AssignedDate, Event: e)))
	    		.OrderBy(t => t.Till ?? DateTime.Now)
	    		.ThenBy(t => t.Till is null ? 0 : 1)
	    		.ThenBy(t => (t.Event.IsAffectedByDrop, t.From))
	    		.Select(t => (Range: (t.From, t.Event), Date: t.From == DebugDnDDate.Target && t.Till is { } till ? till : default))
	    		.ToDictionary(t => t.Range, t => t.Date.Date);
	    	
	    /// <summary>
	    /// Because every Source value is the default, this keeps events without an AssignedDate,
	    /// plus any whose date falls on DateTime.MinValue's day.
	    /// </summary>
	    private DebugDnDEvent[] GetEvents() => _events.Where(e => _eventsDateDictionary[(DebugDnDDate.Source, e)].Date == _eventsDateDictionary[(DebugDnDDate.Target, e)].Date ).ToArray();

    private void InvalidateTeachingTipsInfo()
    {
	    // Raises a change notice so bindings read AreAllTeachingTipsShown again.
	    OnPropertyChanged(nameof(AreAllTeachingTipsShown));
    }

    [RelayCommand]
    private void PokeTheIceBear()
    {
	    PauseLabelText = "🐻‍❄️";
    }
    
    [RelayCommand]
    private void PokeTheIceBearBack()
    {
	    // Restores the resource default that PokeTheIceBear replaced.
	    PauseLabelText = Resources.Resources.Info_PauseLabelTextDefaultValue;
    }

    private void OnAllDevicesCollectionChanged(object? sender, DeviceCollectionChangedEventArgs args)
	=> _dispatcherService.EnqueueOnUiThread(() =>
	{
	    Devices.RemoveRange(args.RemovedDevices.Select(d => new ObservableDevice(d)));
	    Devices.AddRange(args.AddedDevices.Select(d => new ObservableDevice(d)));
		});

    private void OnVisibleDevicesCollectionChanged(object? sender, OnlineStreamConnectionsCollectionChangedEventArgs args)
	=> _dispatcherService.EnqueueOnUiThread(
		() => RawConnections.UpdateWith(args.UpdatedCollection.Select(d => new ObservedConnection(d))));

    private void OnProcessingChanged(object? sender, ProcessingChangedEventArgs args)
	=> _dispatcherService.EnqueueOnUiThread(
		() => SimulatePendingOperation = args.IsProcessing);

    private void OnFeatureFlagsStateChanged(object? sender, FeatureFlagsStateChangedEventArgs args)
	=> _dispatcherService.EnqueueOnUiThread(
		() => UpdateFeatureFlagsState(args.NewState));

	[Serializable]
	public enum DebugDnDDate
	{
		/// <summary>
		/// Together with an event, these values form the keys of the event date dictionary.
		/// </summary>
		Source,
		Target
	}

	[Serializable]
	public class DebugDnDEvent
	{
		/// <summary>
		/// Used as a sort key in GetEventsDateDictionary, ahead of the Source or Target value.
		/// </summary>
		public bool IsAffectedByDrop { get; set; }

		public DateTime? AssignedDate { get; set; }
	}

	public class ChocoPiece : ObservableObject
	{
		/// <summary>
		/// Tri-state value: SetChocoItems sets null when it discards the old pieces.
		/// </summary>
		private bool? _isChecked;

		public bool? IsChecked
		{
			get => _isChecked;
			// SetProperty raises PropertyChanged only when the value actually changes, which is
			// what drives the recount.
			set => SetProperty(ref _isChecked, value);
		}
	}

	public class ObservedConnection : ObservableObject
	{
		public ObservedConnection(OnlineStreamConnection model)
		{
			// TeardownConnection tears down through this reference.
			UnderlyingConnection = model;
		}
		
		public OnlineStreamConnection UnderlyingConnection { get; }
	}
}
