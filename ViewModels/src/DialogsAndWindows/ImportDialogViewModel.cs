/*
 * Runs an import dialog in which saved devices are paired with target devices, with each pair kept
 * as an ImportConnection in Matchings. Pairs come from drawing a link (HandleDraw), dropping a
 * dragged saved device on a target (HandleDrop) or the two-pass AutoMatchAsync, and Remove or
 * ClearMatches take them away. IsPendingOperation works as a shared busy flag that identify, auto
 * match and apply set while they run, and that OnAppProcessingChanged mirrors from the app.
 * ApplyAsync turns the connections that have a target into DeviceImportData, checks hash
 * requirements through the controller service, asks which of two network interfaces to use, runs
 * the import, then closes the dialog and pushes description changes to the sampling rate cache.
 */
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.SamplingRate;
using Model.Utils;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;
    
public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
{
    //------------------------------------Attributes Area--------------------------------------------------
    public static string TAG = typeof(ImportDialogViewModel).Name;

    private readonly IImportDialogService _dialogService;
    private readonly ILocalizationService _localizationService;
    private readonly IDispatcherService _dispatcherService;
    /// <summary>
    /// Used here only to send IdentifyAsync requests for a target device.
    /// </summary>
    private readonly IFilteredDevicesService _onlineMilanDevicesService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly ISamplingRateService _samplingRateService;
    private readonly IAnalyticsService _analyticsService;
    /// <summary>
    /// Supplies CurrentLanguage when InsertChangesToCache updates the sampling rate cache.
    /// </summary>
    private readonly IMainAppStateService _appStateService;
    private readonly IGenericDialogService<InterfaceSelectionDialogViewModel> _interfaceSelectionDialogService;
    /// <summary>
    /// Checks the hash requirement for the chosen targets and then runs the import in ApplyAsync.
    /// </summary>
    private readonly IControllerService _controllerService;

    /// <summary>
    /// Built in ApplyAsync only after the hash check succeeds, then reused for the import call and
    /// the analytics report.
    /// </summary>
    private DeviceImportData? _deviceImportData;
    /// <summary>
    /// Read only in ApplyAsync, where a null value falls back to 0 targets fetched and
    /// ImportFlow.Undefined.
    /// </summary>
    private ImportAnalytics _importAnalytics;
    private bool _isCreatingModel;
    
    /// <summary>
    /// The saved device being dragged; HandleDrop(object?) rejects a drop while it is null.
    /// </summary>
    [ObservableProperty]
    private SavedDevice? _draggingDevice;
    
    /// <summary>
    /// HandleDrop sets this to the drop target before it checks DraggingDevice, so it changes even
    /// when the drop is rejected.
    /// </summary>
    [ObservableProperty]
    private TargetDevice? _dragOverDevice;
    
    [ObservableProperty]
    private bool _isDropInvalid;
    
    /// <summary>
    /// Busy flag shared by identify, auto match, apply and the app processing event; each change
    /// raises CanApply and re-evaluates ApplyCommand.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(CanApply))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    [ObservableProperty]
    private bool _isPendingOperation;
    
    [ObservableProperty]
    private bool _isDragging;
    
    /// <summary>
    /// Like IssuesCount, a change here raises CanApply and re-evaluates ApplyCommand.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(CanApply))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    [ObservableProperty]
    private int _currentMatchesCount;

    [ObservableProperty]
    private int _maxMatchesCount;
    
    [NotifyPropertyChangedFor(nameof(CanApply))]
    [NotifyCanExecuteChangedFor(nameof(ApplyCommand))]
    [ObservableProperty]
    private int _issuesCount;

    [ObservableProperty]
    private string _dialogTitle;
    
    [ObservableProperty]
    private bool _hasAllMatches;

    [ObservableProperty]
    private bool _hasNoErrors;
    
    /// <summary>
    /// After an auto match, an AutomatchPlaceholderModel sits at index 0, ahead of the real saved
    /// devices.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<SavedDevice> _originItems;
    
    [ObservableProperty]
    private ObservableCollection<TargetDevice> _targetItems;
    
    /// <summary>
    /// Created anew on each AutoMatchAsync run with the origin and target counts, counted up per
    /// match kind, then reported.
    /// </summary>
    private ImportAutoMatchAnalyticsData _lastAutoMatch;
    private ObservableCollection<ImportConnection> _matchings;
    /// <summary>
    /// LofiSelectInterfaceDialog reads its two selected interface statuses to build the interface
    /// choice.
    /// </summary>
    private readonly INetworkInterfaceStatusViewModel _networkInterfaceStatusViewModel;

    //------------------------------------Const Area-------------------------------------------------------
    //------------------------------------Properties-------------------------------------------------------
    public bool IsCreatingModel
    {
        get => _isCreatingModel;
        set => _isCreatingModel = value;
    }

    //------------------------------------Commands Area----------------------------------------------------
    [RelayCommand]
    private void HandleDraw(ImportConnectionEstablishedCommandArgs args)
    {
       
        // Only SavedDevice sources count; a null target is allowed, but a non-null target of
        // another type rejects the draw.
        if(args.SourceItem is not SavedDevice savedDevice) return;
        var targetDevice = args.TargetItem as TargetDevice;
        if(targetDevice is null && args.TargetItem is not null) return;

        // If either end is already connected, the draw is refused and logged, so this path never
        // links a connected device a second time.
        if(savedDevice.IsConnected)
        {
            Logger.LogError(TAG, $"HandleSelection: Saved device {savedDevice.DisplayName?.TruncateWithEllipsis(20)} is already connected");
            return;
        }
        else if(targetDevice is not null && targetDevice.IsConnected)
        {
            Logger.LogError(TAG, $"HandleSelection: Target device {targetDevice.DisplayName?.TruncateWithEllipsis(20)} is already connected");
            return;
        }
        
        // A draw with no target adds a connection holding only the saved device, with no strategy
        // report.
        if(targetDevice is null)
        {
            Matchings.Add(new ImportConnection(savedDevice));
            return;
        }

        // A manual draw to a target is reported as the NoAutomath strategy.
        _analyticsService.ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy.NoAutomath);
        
        Matchings.Add(new ImportConnection(savedDevice, targetDevice));
        UpdateCounters();
    }

    [RelayCommand]
    private void HandleDrop(object? target)
    {
        // Drops on anything other than a TargetDevice are logged and ignored.
        if(target is not TargetDevice targetDevice)
        {
            Logger.LogError(TAG, $"HandleDrop: target is not TargetDevice, got '{target?.ToString() ?? "null"}'");
            return;
        }

        DragOverDevice = targetDevice;
        
        if(DraggingDevice is null)
        {
            Logger.LogError(TAG, $"HandleDrop: Dragging device is null");
            return;
        }
        
        // A saved device that already has a connection gets its target replaced rather than a
        // second connection; for example, A linked to T1 and dropped on T2 leaves one connection A
        // to T2, with no strategy report.
        var existingConnection = Matchings.FirstOrDefault(x => x.SourceDevice.Equals(DraggingDevice as object));
        if(existingConnection is not null)
        {
            existingConnection.TargetDevice = DragOverDevice;
            UpdateCounters();
            return;
        }
        
        _analyticsService.ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy.NavigliMap);
        
        Matchings.Add(new ImportConnection(DraggingDevice, DragOverDevice));
        UpdateCounters();
    }
    
    [RelayCommand]
    private void Remove(TargetDevice? targetDevice)
    {
        if(targetDevice is null)
        {
            Logger.LogError(TAG, $"Remove: targetDevice is null");
            return;
        }

        // Looks up the connection by its target; connections without a target evaluate to false
        // here, so this command never removes them.
        var existingConnection = Matchings.FirstOrDefault(x => x.TargetDevice?.Equals(targetDevice as object) ?? false);
        if(existingConnection is not null)
        {
            _analyticsService.ReportImportRemovedMatch();
            
            Matchings.Remove(existingConnection);
            UpdateCounters();
        }
        else
        {
            Logger.LogError(TAG, $"Remove: existingConnection is null");
        }
    }
    
    [RelayCommand]
    private async Task IdentifyAsync(TargetDevice? targetDevice)
    {
        // Refuses to start while another operation runs or without a target.
        if(IsPendingOperation || targetDevice is null)
        {
            Logger.LogError(TAG, $"IdentifyAsync: IsPendingOperation {IsPendingOperation}  or targetDevice is null");
            return;
        }

        IsPendingOperation = true;
        
        var result = await _onlineMilanDevicesService.IdentifyAsync(targetDevice);
        // ReadOnlyAccess and AuthenticationFailed end quietly; any other error code shows the
        // identify error alert and is logged.
        result.DefaultProcess(errorCode =>
        {
            if(errorCode is ControllerErrorCode.ReadOnlyAccess or ControllerErrorCode.AuthenticationFailed)
            {
                return;
            }
            
            LofiAlertDialog.Error(ProgressOverlayDialogDictionaryKeys.DialogTitlesErrorIdentify);
            
            Logger.LogError(TAG, $"IdentifyAsync: error: {errorCode}");
        });

        // The busy flag is cleared and the identification is reported whether or not the request
        // succeeded.
        IsPendingOperation = false;
        _analyticsService.ReportImportTriggeredIdentification();
    }
    
    /// <summary>
    /// Concurrent runs are allowed, so the command stays executable; the IsPendingOperation check
    /// below is what rejects re-entry.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = true)]
    private async Task AutoMatchAsync()
    {
        if(IsPendingOperation) return;
        IsPendingOperation = true;
        
        // These are snapshots of OriginItems and TargetItems, taken before the collections are
        // cleared below.
        var originDevicesCopy = OriginItems.ToList();
        var targetDevicesCopy = TargetItems.ToList();

        // Records how many origin and target items existed before matching.
        _lastAutoMatch = new ImportAutoMatchAnalyticsData(OriginItems.Count, TargetItems.Count);

        var data = new AutoMatchData();

        // First pass: each saved device takes the first target whose ModelId equals its group key
        // and that no connection uses yet; with saved A and B and targets T1 and T2 all in one
        // model, A gets T1 and B gets T2 because T1 is by then in Matchings.
        foreach (var savedGroup in data.SavedDevicesByModel)
        {
            foreach (var savedDevice in savedGroup)
            {
                // Takes the first target whose ModelId equals the group key and that no matching
                // uses yet. data.AddMatch's result is not checked here.
                var deviceMatchModel = targetDevicesCopy.FirstOrDefault(x => x.ModelId == savedGroup.Key && !Matchings.Any(m => Equals(m.TargetDevice, x)));
                if(deviceMatchModel is null) continue;
                
                data.AddMatch(savedDevice, deviceMatchModel);
                _lastAutoMatch.MatchedByEntityId++;
                
                Matchings.Add(new ImportConnection(savedDevice, deviceMatchModel));
            }
        }
        
        // Second pass: among model groups still unmatched, a pair is made only when exactly one
        // saved device and exactly one target share the model and AddMatch accepts it.
        foreach (var savedGroup in data.SavedNotMatchedDevicesByModel)
        {
            var targetByModel = data.TargetDevicesByModel.FirstOrDefault(x => x.Key == savedGroup.Key);
            if(targetByModel is null) continue;
            if(savedGroup.Count() != 1 || targetByModel.Count() != 1) continue;
            
            if (!data.AddMatch(savedGroup.Single(), targetByModel.Single())) continue;
            
            _lastAutoMatch.MatchedBySingleModelId++;
            Matchings.Add(new ImportConnection(savedGroup.Single(), targetByModel.Single()));
        }
        
        // Calls SeverConnection on every connection on a worker thread while waiting at least 400
        // ms in total.
        await Task.WhenAll(
            Task.Delay(400),
            Task.Run(() =>
            {
                foreach (var connection in Matchings)
                {
                    connection.SeverConnection();
                }
            }));
        
        // Started before the collections are rebuilt, so this last step takes at least 600 ms.
        var minimumDelay = Task.Delay(600);
        UpdateCounters();
        // Both lists are cleared and refilled from the snapshots, with the placeholder put ahead
        // of the saved devices.
        OriginItems.Clear();
        TargetItems.Clear();
        OriginItems.Insert(0, new AutomatchPlaceholderModel());
        OriginItems.AddRange(originDevicesCopy);
        TargetItems.AddRange(targetDevicesCopy);
        _analyticsService.ReportAutoMatchResults(_lastAutoMatch);
        await minimumDelay;
        
        IsPendingOperation = false;
        _analyticsService.ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy.AutoMath);
    }
    
    [RelayCommand]
    private void ClearMatches()
    {
        // Ignored while busy; the removed count is reported before the list is emptied.
        if(IsPendingOperation) return;
        
        _analyticsService.ReportImportRemovedMatchWithClearButton(Matchings.Count);

        foreach (var connection in Matchings)
        {
            connection.SeverConnection();
        }
        
        Matchings.Clear();
        UpdateCounters();
    }

    [RelayCommand(CanExecute = nameof(CanApply))]
    private async Task ApplyAsync()
    {
        // Marks the dialog busy, which also re-evaluates ApplyCommand, before any awaited work.
        IsPendingOperation = true;
        IsCreatingModel = false;
        _dialogService.Activate();

        // Both null-forgiving casts assume every connection has a SavedDevice source. Connections
        // without a TargetDevice target, such as a source-only connection from HandleDraw, are
        // left out.
        var devices = Matchings
            .OfType<ImportConnection>()
            .Where(x => x.TargetDevice is TargetDevice)
            .Select(x => new DeviceImportData.ImportPair((x.SourceDevice as SavedDevice)!.Source, (x.TargetDevice as TargetDevice)!.Source))
            .ToImmutableList();
        
        // Target sources sent for the hash check; the sorted set drops duplicates.
        var requiresHashcheck = Matchings
            .OfType<ImportConnection>()
            .Where(x => x.TargetDevice is TargetDevice)
            .Select(x => (x.TargetDevice as TargetDevice)!.Source)
            .ToImmutableSortedSet();

        var result = await _controllerService.CheckHashcheckRequirement(requiresHashcheck);
        // The first lambda handles a successful hash check and the second an error code.
        result.Process(async hashcheckResult =>
        {
            // Matchings.Count also counts connections without a target, while devices holds only
            // the pairs that have one; three connections with one source-only gives a count of 3
            // and 2 pairs.
            _deviceImportData = new DeviceImportData(Matchings.Count, devices, hashcheckResult);
            var interfaceSelection = await LofiSelectInterfaceDialog();

            // A null selection skips the import and leaves the dialog open.
            if (interfaceSelection is null)
            {
                IsPendingOperation = false;
                return;
            }
            if (interfaceSelection is not null)
            {
                // The import runs inside nested messenger scopes carrying IsProcessing, Blocking
                // and ShowError, then the chosen interface, and each scope ends when its using
                // block exits.
                using (Messenger.BeginScopeWith(("IsProcessing", true), ("Blocking", true), ("ShowError", true)))
                {
                    using (Messenger.BeginScopeWith(("InterfaceSelection", interfaceSelection)))
                    {
                        // A failed import shows the apply error, clears the busy flag and returns
                        // before Close, so the dialog stays open.
                        if (!await _controllerService.Import(_deviceImportData))
                        {
                            LofiAlertDialog.Error(ProgressOverlayDialogDictionaryKeys.DialogTitlesErrorApply);
                            Logger.LogError(TAG, $"ApplyAsync: Import failed");
                            IsPendingOperation = false;
                            return;   
                        }
                    }
                }
            }

            // On success the dialog closes first, then cached descriptions are updated and the
            // import is reported.
            Close();
            InsertChangesToCache();
            _analyticsService.ReportImportPerformed(_deviceImportData, _importAnalytics?.TargetsFetched ?? 0, _importAnalytics?.StartedFlow ?? ImportFlow.Undefined);
            
            IsPendingOperation = false;
        },
        errorCode =>
        {
            // A failed hash check shows the same apply error alert and clears the busy flag.
            LofiAlertDialog.Error(ProgressOverlayDialogDictionaryKeys.DialogTitlesErrorApply);
            Logger.LogError(TAG, $"ApplyAsync: CheckHashcheckRequirement failed. errorCode '{errorCode}'");
            IsPendingOperation = false;
        });
    }

    /// <summary>
    /// For each connection that has a target, both device sources are looked up in
    /// _cache.Descriptions; a pair is skipped if either lookup misses, otherwise both descriptions
    /// go to the sampling rate service keyed by the target source.
    /// </summary>
    private void InsertChangesToCache()
    {
        foreach (var connection in Matchings.OfType<ImportConnection>().Where(x => x.TargetDevice is TargetDevice).ToList())
        {
            if(!_cache.Descriptions.TryGetValue((connection.SourceDevice as SavedDevice)!.Source, out var savedDeviceDescription)) continue;
            if(!_cache.Descriptions.TryGetValue((connection.TargetDevice as TargetDevice)!.Source, out var targetDeviceDescription)) continue;

            _samplingRateService.InsertChangesToDevicesCache((connection.TargetDevice as TargetDevice)!.Source, savedDeviceDescription, targetDeviceDescription, _appStateService.CurrentLanguage);
        }
    }
    
    [RelayCommand]
    private void Close()
    {
        // Closing only sets IsOpen on the dialog service to false.
        _dialogService.IsOpen = false;
    }
    
    [RelayCommand]
    private async Task ShowInterfaceSelectionDialogAsync(object? parameter)
    {
        // Ignored while busy; the dialog is deactivated before the parameter is checked.
        if(IsPendingOperation) return;
        
        _dialogService.Deactivate();
        // Requires an ObservableCollection<object> holding exactly two pick models, which the list
        // pattern binds to x and y.
        if(parameter is not ObservableCollection<object>
           {
               Count: 2,
               [
                   MilanDeviceTargetPickModelForInterfaceSelectionDialog x,
                   MilanDeviceTargetPickModelForInterfaceSelectionDialog y
               ]
           } list)
        {
            Logger.LogError(TAG, $"ShowInterfaceSelectionDialogAsync: parameter requirements not met");
            return;
        }
        
        // Translate returning the key itself counts as a missing translation and falls back to
        // DefaultValues; a null result becomes an empty header instead.
        var dialogHeader = _localizationService.Translate(ProgressOverlayDialogDictionaryKeys.DialogHeaderModuleType) ?? "";
        if(dialogHeader == ProgressOverlayDialogDictionaryKeys.DialogHeaderModuleType)
        {
            dialogHeader = TranslationDictionary.DefaultValues[ProgressOverlayDialogDictionaryKeys.DialogHeaderModuleType];
        }
        
        _interfaceSelectionDialogService.Show(
            new InterfaceSelectionDialogViewModel(
                x, y, dialogHeader, _localizationService,
                _interfaceSelectionDialogService,
                _analyticsService));
        
        _analyticsService.ReportCustomEvent(CustomAnalyticsEvent.ModuleTypeManualSelection);
    }
    //------------------------------------Methods----------------------------------------------------------
    private void OnAppProcessingChanged(object sender, AppProcessingChangedEventArgs eventArgs)
    {
        // App-wide processing state overwrites the busy flag directly.
        IsPendingOperation = eventArgs.IsProcessing;
    }

    /// <summary>
    /// Handles a device connection request, specifically when a user drops one item onto another.
    /// This is used when NavigliMapDraggingStrategy is `Drop`
    /// </summary>
    /// <param name="args"></param>
    private void HandleDrop(ImportConnectionEstablishedCommandArgs args)
    {
        // Both ends must have the expected device types; unlike HandleDraw, connected state is not
        // checked.
        if(args.SourceItem is not SavedDevice savedDevice) return;
        
        if(args.TargetItem is not TargetDevice targetDevice) return;
        
        var existingConnection = Matchings.FirstOrDefault(x => x.SourceDevice.Equals(savedDevice as object));
        if(existingConnection is not null)
        {
            // Re-targets an existing connection for this saved device instead of adding one.
            existingConnection.TargetDevice = targetDevice;
            UpdateCounters();
            return;
        }
        
        _analyticsService.ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy.NavigliMap);
        
        Matchings.Add(new ImportConnection(savedDevice, targetDevice));
        UpdateCounters();
    }

    /// <summary>
    /// Retrieves the parent index of a SavedDevice within the OriginItems collection.
    /// </summary>
    /// <param name="savedDevice">The SavedDevice for which to find the parent index.</param>
    /// <param name="targetDevice">The TargetDevice associated with the SavedDevice.</param>
    /// <returns>The index of the SavedDevice within the OriginItems collection.</returns>
    private int GetParentIndex(SavedDevice savedDevice, TargetDevice targetDevice) => OriginItems.IndexOf(savedDevice);
    
    /// <summary>
    /// Establishes a connection between a SavedDevice and the TargetDevice currently dragged over using the Drag and Drop strategy. - when dragging and droping an item
    /// </summary>
    /// <param name="savedDevice">The SavedDevice to be connected.</param>
    /// <param name="parameter">params</param>
    private void HandleDragAndDrop(SavedDevice savedDevice, object? parameter)
    {
        // Pairs with whatever DragOverDevice currently holds and reports it as a NavigliMap match.
        Matchings.Add(new ImportConnection(savedDevice, DragOverDevice));
        _analyticsService.ReportImportCreatedMatchStrategy(ImportDialogDeviceMatchStrategy.NavigliMap);
        UpdateCounters();
    }

    # region Encapsulated Methods
    /// <summary>
    /// Determines the motion of the Milan Device and updates the analytics accordingly.
    /// </summary>
    /// <param name="samplingRates">The dictionary of device IDs and sampling rates.</param>
    private Freq? SamplingRateMotion(Dictionary<EntityId, Freq> samplingRates)
    {
        // Matching rates are reported and returned: {A: 50, B: 50} gives 50, while {A: 50, B: 100}
        // reports and returns null.
        if (EnumerableExtensions.AreAllEqual(samplingRates.Values))
        {
            _analyticsService.ReportMilanDeviceMotionWhenMultipleFound(samplingRates.First().Value);
            return samplingRates.First().Value;
        }

        _analyticsService.ReportMilanDeviceMotionWhenMultipleFound(null);
        return null;
    }
    
    /// <summary>
    /// Disconnects navigli interface from all devices
    /// </summary>
    private void DisconnectNavigliInterface()
    {
        // ToList takes a snapshot, and each connection in it is severed.
        foreach (var connection in Matchings.OfType<ImportConnection>().ToList())
        {
            connection.SeverConnection();
        }
    }
    # endregion //

    # region Interface Selection Dialog
    #pragma warning disable
    public async Task<InterfaceSelection?> LofiSelectInterfaceDialog()
    {
        // Returns null unless exactly two non-null interface statuses are selected, and ApplyAsync
        // treats null as a cancel.
        if(_networkInterfaceStatusViewModel is not { SelectedNetworkInterfaceStatusCollection: [{ } one, { } two] }) return null;
        
        // The choice is built from the serial numbers and friendly names of the two interfaces.
        var info = new MilanDeviceTargetPickModelForInterfaceSelectionDialog(
                one.Status.SerialNumber, one.Status.FriendlyName,
                two.Status.SerialNumber, two.Status.FriendlyName);

        var interfaceSelectionDialog = new InterfaceSelectionDialogViewModel(
            info, null, _localizationService.Translate(ProgressOverlayDialogDictionaryKeys.DialogHeaderModuleType));
        _interfaceSelectionDialogService.Show(interfaceSelectionDialog);

        // Waits until the dialog completes LofiTcs, then closes the dialog before mapping the
        // result.
        var selection = await interfaceSelectionDialog.LofiTcs.Task;
        _interfaceSelectionDialogService.Close();
        
        // Left maps to interface One, right to Two, and any other result to null.
        return selection switch
            {
                InterfaceSelectionResult.LeftSelected => InterfaceSelection.One,
                InterfaceSelectionResult.RightSelected => InterfaceSelection.Two,
                _ => null
            };
    }
    #pragma warning restore
    # endregion //
}
