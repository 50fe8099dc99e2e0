/*
 * Debug-window view model whose commands drive test actions: rebuilding, shuffling and reordering
 * a pieces collection, flipping the app theme, resetting teaching tips, and opening test dialogs
 * through the dialog services. Every dialog call passes _parentWindowTag, and the unload, picker
 * and clock commands do nothing further unless the dialog result's first case holds usable input.
 * The connection commands post an okay message to the message center and drop that connection's
 * entry from _raisedMsrpErrors, which is what MsrpErrorPresent consults.
 */
using System.Collections.ObjectModel;
using Communication.Interfaces.MessageCenter;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Logging;
using Model.MessageCenter;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, IDebugWindowViewModel
{
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IMessageCenterService _messageCenterService;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly ILocalLogsService _localLogsService;
    /// <summary>
    /// Backs TabErrorNotificationServiceErrors, which reads the service on every access rather than
    /// caching the errors.
    /// </summary>
    private readonly IAppTabErrorsNotificationService _tabErrorNotificationService;
    private readonly IAppThemeService _appThemeService;

    /// <summary>
    /// The toolkit generates a ResetPiecesCommand property from this method; the same holds for
    /// each [RelayCommand] below.
    /// </summary>
    [RelayCommand]
    private void ResetPieces()
    {
        // Clearing first means Pieces ends up holding exactly the allChocos entries in their
        // original order, with no duplicates left from earlier calls.
        Pieces.Clear();
        
        foreach (var choco in allChocos)
            Pieces.Add(choco);
        // Runs only after the collection is rebuilt, so it sees the final order.
        UpdateSomeItems();
    }
    
    [RelayCommand]
    private void ShufflePieces()
    {
        // An unseeded Random is created per call, so repeated shuffles give different orders.
        var Visitor = new Random();
        Pieces.Shuffle(Visitor);
        UpdateSomeItems();
    }
    
    [RelayCommand]
    private void UpdateSomeItemsWithOrder()
    {
        // The token is bumped before the call, so each invocation passes a new, larger value, for
        // example 3 becomes 4.
        lastOrdToken++;
        UpdateSomeItemsWithOrder(lastOrdToken);
    }
    
    /// <summary>
    /// The toolkit generates a public ShowPreviewFeatures property that raises change
    /// notifications; each [ObservableProperty] field below works the same way.
    /// </summary>
    [ObservableProperty]
    private bool _showPreviewFeatures;
    
    [ObservableProperty]
    private ObservableCollection<object> _selectedItems = [];
    
    [ObservableProperty]
    private bool _isRedundantControllerEnabled;

    [ObservableProperty]
    private bool _canGoSleep;

    [ObservableProperty]
    private int _sortingIndex;

    [ObservableProperty]
    private bool _useItalicNames;

    [ObservableProperty]
    private bool _isFastEnumerationFeatureEnabled;

    [ObservableProperty]
    private bool _showFilters;

    [ObservableProperty]
    private string? _addFirstName;

    [ObservableProperty]
    private string? _addOccupation;

    [ObservableProperty]
    private string? _lastSomethingChange;

    [ObservableProperty]
    private DebugDnDDate? _draggingItem;

    /// <summary>
    /// Get-only, so bindings always see the same collection instance and only its contents change.
    /// </summary>
    public ObservableCollection<object> Items { get; } = [];

    public Func<object, object, object>? DebugFunc { get; set; }

    public AppTabErrors TabErrorNotificationServiceErrors => _tabErrorNotificationService.TabErrors;
    
    /// <summary>
    /// Seven entries take CurrentWeekStart plus 0 to 6 days, so the fourth entry gets
    /// CurrentWeekStart.AddDays(3). The eighth entry sets no AssignedDate and keeps its type's
    /// default.
    /// </summary>
    private List<DebugDnDDate> allDefaultAllowedValues { get; } =
        [
            new() {Title = "Minggu", AssignedDate = CurrentWeekStart},
            new() {Title = "Senin", AssignedDate = CurrentWeekStart.AddDays(1)},
            new() {Title = "Selasa", AssignedDate = CurrentWeekStart.AddDays(2)},
            new() {Title = "Rabu", AssignedDate = CurrentWeekStart.AddDays(3)},
            new() {Title = "Kamis", AssignedDate = CurrentWeekStart.AddDays(4)},
            new() {Title = "Jum'at", AssignedDate = CurrentWeekStart.AddDays(5)},
            new() {Title = "Sabtu", AssignedDate = CurrentWeekStart.AddDays(6)},
            new() {Title = "Tidak Spesifik"},
        ];
    
    public void ToggleTheme()
    {
        // Only Dark maps to Light, and any other mode becomes Dark.
        _appThemeService.ColorMode = _appThemeService.ColorMode == ColorMode.Dark
            ? ColorMode.Light
            : ColorMode.Dark;
    }
    
    [RelayCommand]
    private void ResetTeachingTips()
    {
        _teachingTipsService.DebugResetTeachingTips();
        // Set after the reset so the details view reflects the freshly reset tips.
        ShowTeachingTipDetails = true;
    }

    private void CycleSelectionMode()
    {
        // Steps through 0, 1, 2 and back to 0, so 2 + 1 = 3 wraps to 3 % 3 = 0.
        SelectionMode = (SelectionMode + 1) % 3;
    }

    private void OpenBackendLogsFile()
    {
        TryOpenFileOrFolder(_localLogsService.GetCurrentBackendLogsFile());
    }
    
    [RelayCommand]
    private async Task UnloadVirtualEntities()
    {
        var result = await _navigliDialogService.ShowDialog(dialog =>
                dialog.WithTitle("Unload Virtual Entities")
                    .WithMarkdownContent("""
                                         Enter the __Group__ to unload.
                                         This will **delete all accounts** with that group.
                                         This action cannot be **undone**.
                                         """)
                    .WithTextContent("Person"),
            _parentWindowTag);
        
        // Stops when the result is not the first case or the user cancelled, so nothing is
        // deleted.
        if (!result.IsT0 || result.AsT0.IsCanceled)
            return;

        // The typed text, prefilled with "Person", names the group to delete, and the returned
        // count is shown in the confirmation dialog.
        var rowCount = await _dbRepository.GetRootContext().DeleteGroup(result.AsT0.UserInput);
        
        await _navigliDialogService.ShowDialog(dialog =>
                dialog.WithTitle($"Virtual Entities Unloaded")
                    .WithMarkdownContent($"""
                                          Deleted *{rowCount}* rows.
                                          Virtual entities unloaded.
                                          """),
            _parentWindowTag);
    }

    [RelayCommand]
    private async Task OpenDevicePickerDialog()
    {
        // Looks up the device whose key is 1 as the extra "Device X" item, and the result may be
        // null.
        var device = await _devicesService.Devices
                .FindAsync(1);
        var result = await _entityModelPickerDialogService.ShowDialog(dialog =>
                dialog.WithTitle("Device Picker Dialog Test")
                    .WithList(
                        header: "Device",
                        items: _devicesService.Devices
                            .OrderByDescending(ele => ele.Id))
                    .WithItem("Device X", device),
            _parentWindowTag);

        // Continues only when the result is the first case and a device was actually chosen.
        if (result is not { IsT0: true, AsT0.UserInput.Value: not null })
            return;

        await _navigliDialogService.ShowDialog(dialog =>
                dialog.WithTitle(result.AsT0.UserInput.Value.Name)
                    .WithMarkdownContent("Device selected is:")
                    .WithTextContent(result.AsT0.UserInput.Value.Id + " " + result.AsT0.UserInput.Value.Name,
                        isReadOnly: true),
            _parentWindowTag);
    }
    
    [RelayCommand]
    private Task AddVirtualStudent()
    {
        // Returns the dialog task directly instead of awaiting it here.
        return _navigliDialogService.ShowDialog(dialog =>
            dialog
                .WithTitle("Save Sample Document")
                .WithMarkdownContent("*Example!*\nEnter a name\n\n__underlined__")
                .WithTextContent(
                    onPreSave: async content =>
                    {
                        // Content with exactly one non-empty line throws, so "Alice" fails while
                        // "Alice\nBob" passes after the 1.5 s delay. Empty content also passes.
                        if (content.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length == 1)
                            throw new InvalidOperationException();

                        await Task.Delay(1500);
                    },
                    saveSuccessMessage: "Test 1 succeeded!",
                    saveFailureMessage: "Test 1 failed",
                    fileName: "SavableFile.txt"),
        _parentWindowTag);
    }
    
    [RelayCommand]
    private void AddPerson()
    {
        AddPerson(Person.CreateRandomPerson());
    }

    [RelayCommand]
    private void OpenClockDialog()
    {
        _differentClockDomainsDialogService.ShowDialog(parentWindowTag: _parentWindowTag);
    }

    /// <summary>
    /// Method used to update the Message Repository Protocol address from the debug window
    /// </summary>
    [RelayCommand]
    private void SendOkMsg(ObservedConnection observedConnection)
    {
        // Each call gets a fresh problem ID, lists the connection's ID as its only source and is
        // flagged to display immediately.
        _messageCenterService.AddMessage(new LogMessage(type: NotificationType.Okay, level: NotificationLogLevel.Information, problemID: Guid.NewGuid(), timeStamp: DateTimeOffset.Now, sources: [observedConnection.Connection.Id])
        {
            DisplayImmediately = true,
        });

        // Afterwards MsrpErrorPresent reports false for this connection.
        _raisedMsrpErrors.Remove(observedConnection.Connection.Id);
    }

    /// <summary>
    /// Method that shows when the Message Repository Protocol is having issues and is being replicated from the debug window
    /// </summary>
    /// <param name="observedConnection">Observed connection for the stream like an input or output</param>
    /// <returns>
    /// Returns true  if there are errors
    /// Returns false if there are no errors
    /// </returns>
    private bool MsrpErrorPresent(ObservedConnection observedConnection) =>
        _raisedMsrpErrors.ContainsKey(observedConnection.Connection.Id);
}
