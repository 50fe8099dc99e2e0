/*
 * The view model backs a dialog that adds virtual entity models from a chosen source: the embedded
 * source from the provider service by default, or a JSON file the user picks. The constructor
 * shows the embedded source and refreshes the close command whenever the app's processing state
 * changes. Adding reads the selected configuration, device name, count and start index, reports
 * analytics, asks the devices service to load the model, records a change and resets the count and
 * start index. Communication failures show an error dialog instead.
 */
#region

using Communication.Exceptions;
using Model.Controller;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Logging;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.EntityModelPicker;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

#endregion

namespace ViewModels.DialogsAndWindows;

/// <summary>
///     Dialog to select and load entity model.
/// </summary>
public partial class EntityModelPickerDialogViewModel : EntityModelPickerDialogViewModelCore
{
    private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IDevicesService _devicesService;
    private readonly IGenericDialogService<IEntityModelPickerDialogViewModel> _entityModelPickerDialogService;
    private readonly ILocalizationService _localizationService;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly IEntityModelSourceProviderService _entityModelSourceProviderService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IChangeTrackingService _changeTrackingService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IFilePickerDialogService _filePickerDialogService;

    /// <summary>
    /// Set once in the constructor and read by UpdateSource and GetBuiltInSource, so resetting
    /// always returns to this same source.
    /// </summary>
    private IEntityModelSource? _builtInSource;

    /// <summary>
    ///     Create an <see cref="EntityModelPickerDialogViewModel" />.
    /// </summary>
    public EntityModelPickerDialogViewModel(
        IDevicesService devicesService,
        ILocalizationService localizationService,
        IGenericDialogService<IEntityModelPickerDialogViewModel> entityModelPickerDialogService,
        IMainAppStateService mainAppStateService,
        IEntityModelSourceProviderService entityModelSourceProviderService,
        INavigliDialogService navigliDialogService,
        IChangeTrackingService changeTrackingService,
        IAnalyticsService analyticsService,
        IFilePickerDialogService filePickerDialogService
    )
    {
        _devicesService = devicesService;
        _localizationService = localizationService;
        _entityModelPickerDialogService = entityModelPickerDialogService;
        _mainAppStateService = mainAppStateService;
        _entityModelSourceProviderService = entityModelSourceProviderService;
        _navigliDialogService = navigliDialogService;
        _changeTrackingService = changeTrackingService;
        _analyticsService = analyticsService;
        _filePickerDialogService = filePickerDialogService;
        _builtInSource = entityModelSourceProviderService.EmbeddedSource;
        // Keeps the close command's enabled state in step with the processing flag, since the
        // command would otherwise not re-query CanExecute.
        _mainAppStateService.IsProcessingChanged += (_, _) => NotifyCommandsCanExecuteChanged();
        // Shows the built-in source from the start, before the user picks any file.
        UpdateSource();
    }

    /// <summary>
    /// Runs the base setup when the dialog is loaded.
    /// </summary>
    public override void OnLoaded()
    {
        base.OnLoaded();
    }

    protected override IMainAppStateService GetMainAppStateService()
    {
        return _mainAppStateService;
    }

    /// <summary>
    ///     Close the dialog
    /// </summary>
    protected override void Close()
    {
        _entityModelPickerDialogService.CloseDialog();
    }

    protected override void NotifyCommandsCanExecuteChanged()
    {
        CloseCommand.NotifyCanExecuteChanged();
    }

    protected override async Task AddSelectedEntityModel()
    {
        try
        {
            var configuration = SelectedConfiguration;
            // With nothing selected, the method returns without reporting analytics or loading
            // anything.
            if (configuration == null)
            {
                return;
            }

            // An empty device name is passed on as null.
            var deviceName = DeviceName == string.Empty ? null : DeviceName;
            // With no count selected, one instance is loaded.
            var count = SelectedCount ?? 1;
            uint? startIndex = null;
            // Text that is not an unsigned integer, such as "abc", "-3" or an empty field, leaves
            // startIndex null; "5" gives 5.
            if (uint.TryParse(StartIndex, out var parsedStartIndex))
            {
                startIndex = parsedStartIndex;
            }

            _analyticsService.ReportAddEntityModel(IsDefaultSource, count);
            // The configuration supplies both the file path and the index of the model within it.
            await _devicesService.LoadVirtualEntityModel(configuration.Path, deviceName,
                (uint)count, configuration.Index, startIndex);
            // Runs only after the load completes, so a failed load records no change.
            _changeTrackingService.NotifyChange();
            // These resets are skipped when the load throws, so the user's inputs stay in place
            // for another try.
            SelectedCount = 1;
            StartIndex = null;
        }
        catch (CommunicationException ex)
        {
            // Only CommunicationException is caught here; other exceptions propagate to the
            // caller.
            await _navigliDialogService.ShowDialog(builder => builder
                .UseOperationFailedDialogTemplate(ex, false)
                .Build());
        }
    }

    /// <summary>
    /// Adds a fixed 150 ms pause, used after the file picker returns and before the source is
    /// replaced.
    /// </summary>
    private static async Task WaitForDialogAsync()
    {
        await Task.Delay(150);
    }

    /// <summary>
    ///     Lists the entity models of a file that the user picks.
    /// </summary>
    protected override async Task SelectSource()
    {
        var file = await _filePickerDialogService.ShowOpenDialog(["json"]);
        // A cancelled picker leaves the current source unchanged.
        if (file is null)
            return;
        await WaitForDialogAsync();
        // The picked file is loaded from its local path and replaces the shown source.
        DataSource = _entityModelSourceProviderService.FromFile(file.LocalPath);
    }

    /// <summary>
    /// Resetting means showing the built-in source again.
    /// </summary>
    protected override void ResetSource() => UpdateSource();

    protected override void UpdateSource()
    {
        DataSource = _builtInSource;
    }

    protected override IEntityModelSource? GetBuiltInSource()
    {
        return _builtInSource;
    }

    protected override void OnToggleIsFilterOpenedHotKey(HotKeyCommandArgs? args)
    {
        // The second argument records whether the command arrived with hotkey arguments.
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Devices_EntityPicker_Filter, args.HasValue);
    }

    [RelayCommand]
    private void EscapeHotKey(HotKeyCommandArgs? args)
    {
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.Escape, args.HasValue);
        // Closes as the close button does, which is disabled while the app is processing.
        if (CloseCommand.CanExecute(null))
        {
            Close();
        }
    }
}
