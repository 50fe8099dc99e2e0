/*
 * Shows the network diagram for either the primary or the secondary interface and keeps it in step
 * with the diagram, error counter and settings services through the change handlers wired in the
 * constructor. When the shown devices change, the matching dictionary is passed to the layout
 * service and the result goes into LayoutDefinition. Each switch of interface saves the zoom and
 * pan of the side being left and raises RequestedZoomAndPanSettings so the view can restore the
 * other side. Commands confirm errors, identify devices and search by name; the view supplies the
 * grand leader and find commands through SetViewCommands, and until then those commands do
 * nothing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Network;

public partial class NetworkDiagramViewModel : ObservableObject, INetworkDiagramViewModel
{
  private readonly INetworkDiagramService _diagramService;
  private readonly IErrorCountersService _errorCountersService;
  private readonly INetworkDiagramLayoutService _layoutService;
  private readonly INavigliDialogService _navigliDialogService;
  private readonly IDispatcherService _dispatcherService;
  private readonly IAnalyticsService _analyticsService;
  private readonly IAppSettingsService _settingsService;

  /// <summary>
  /// Zoom and pan saved when the user last left the primary interface; it stays null until that
  /// first happens.
  /// </summary>
  private ZoomAndPanSettings? _primaryZoomAndPanSettings;
  private ZoomAndPanSettings? _secondaryZoomAndPanSettings;

  /// <summary>
  /// View-side command supplied through SetViewCommands; it is cancelled whenever the shown
  /// interface changes.
  /// </summary>
  private IAsyncRelayCommand? _showGrandLeaderCommand;
  private IAsyncRelayCommand<string>? _findDeviceCommand;

  /// <summary>
  /// If true the preview features should be shown in the application.
  /// If false they will not be shown.
  /// </summary>
  [ObservableProperty] private bool _showPreviewFeatures;

  /// <summary>
  /// The layout of the displayed diagram.
  /// </summary>
  [ObservableProperty] private DiagramLayoutInfo? _layoutDefinition;

  [ObservableProperty] private double _diagramHeight;

  [ObservableProperty] private bool _displaySecondaryInterface;

  /// <summary>
  /// ZoomX, ZoomY, OffsetX and OffsetY hold the view's current zoom and pan, and SaveInSettings
  /// reads them when the interface switches.
  /// </summary>
  [ObservableProperty] private double _zoomX;

  [ObservableProperty] private double _zoomY;

  [ObservableProperty] private double _offsetX;

  [ObservableProperty] private double _offsetY;

  [ObservableProperty] private string? _findName;

  [ObservableProperty] private bool _isFindDeviceFlyoutOpen;

  [ObservableProperty] private bool _isDeviceNotFoundVisible;

  [ObservableProperty] private NetworkDiagramMeasurementMode _measurementMode;

  /// <summary>
  /// Counts of entities with the selected error type, set only by InvalidateErrorsCount.
  /// </summary>
  [ObservableProperty] private int _totalPrimaryErrorsCount;

  [ObservableProperty] private int _totalSecondaryErrorsCount;

  public NetworkDiagramViewModel(
    INetworkDiagramService diagramService,
    IErrorCountersService errorCountersService,
    INetworkDiagramLayoutService layoutService,
    IAppSettingsService settingsService,
    INavigliDialogService navigliDialogService,
    IMainAppStateService mainAppStateService,
    IDispatcherService dispatcherService,
    IAnalyticsService analyticsService)
  {
    ArgumentNullException.ThrowIfNull(diagramService);
    ArgumentNullException.ThrowIfNull(errorCountersService);
    ArgumentNullException.ThrowIfNull(layoutService);
    ArgumentNullException.ThrowIfNull(settingsService);
    ArgumentNullException.ThrowIfNull(dispatcherService);
    ArgumentNullException.ThrowIfNull(analyticsService);

    _diagramService = diagramService;
    _errorCountersService = errorCountersService;
    _layoutService = layoutService;
    _settingsService = settingsService;
    _navigliDialogService = navigliDialogService;
    AppState = mainAppStateService;

    _dispatcherService = dispatcherService;
    _analyticsService = analyticsService;

    // Loads the stored mode and reports it to analytics, both as a change and as the selected
    // value.
    MeasurementMode = _settingsService.NetworkDiagramSettings.Type;
    _analyticsService.ReportNetworkDiagramMeasurementModeChanged(
      ToAnalyticsEnum(_settingsService.NetworkDiagramSettings.Type));
    _analyticsService.CollectSelectedNetworkDiagramMeasurementMode(
      ToAnalyticsEnum(_settingsService.NetworkDiagramSettings.Type));

    ShowPreviewFeatures = settingsService.ShowPreviewFeatures;

    // Copies the preview flag whenever the settings service raises a change whose name matches
    // this class's ShowPreviewFeatures property.
    settingsService.PropertyChanged += (_, args) =>
    {
        if (args.PropertyName == nameof(ShowPreviewFeatures))
        {
            ShowPreviewFeatures = settingsService.ShowPreviewFeatures;
        }
    };

    // Counter changes for other error types do not alter the totals, so only changes for the
    // selected type trigger a recount.
    _errorCountersService.ErrorForEntityChanged += (_, args) =>
    {
        if (args.ErrorType == _diagramService.SelectedErrorType)
        {
            InvalidateErrorsCount();
        }
    };

    // The layout is rebuilt only when the changed device dictionary belongs to the interface now
    // shown; the other side is arranged later, when it is switched to.
    _diagramService.PropertyChanged += (_, args) =>
    {
        if (args.PropertyName == nameof(INetworkDiagramService.PrimaryDiagramDevices))
        {
            if (!DisplaySecondaryInterface)
            {
                UpdateBoxes(false);
            }
        }
        else if (args.PropertyName == nameof(INetworkDiagramService.SecondaryDiagramDevices))
        {
            if (DisplaySecondaryInterface)
            {
                UpdateBoxes(true);
            }
        }
        else if (args.PropertyName == nameof(INetworkDiagramService.SelectedErrorType))
        {
            InvalidateErrorsCount();
        }
    };
  }

  public event EventHandler<RequestedZoomAndPanSettingsEventArgs>? RequestedZoomAndPanSettings;

  public IMainAppStateService AppState { get; }

  public string Title => "Network diagram";

  /// <summary>
  /// Either command may be null; ShowGrandLeader and FindDevice then skip the view step.
  /// </summary>
  public void SetViewCommands(IAsyncRelayCommand? showGrandLeaderCommand, IAsyncRelayCommand<string>? findDeviceCommand)
  {
    _showGrandLeaderCommand = showGrandLeaderCommand;
    _findDeviceCommand = findDeviceCommand;
  }

  /// <summary>
  /// Toggles if the find device flyout is open.
  /// </summary>
  [RelayCommand]
  private void ToggleIsFindDeviceFlyoutOpenHotKey(HotKeyCommandArgs? args)
  {
    // Reported on every call, with a flag telling whether the hotkey supplied arguments; the
    // flyout toggles only when it did.
    _analyticsService.ReportHotkeyInteraction(HotkeyAction.Network_Diagram_Search, args is not null);

    if (args is not null)
    {
      IsFindDeviceFlyoutOpen = !IsFindDeviceFlyoutOpen;
    }
  }

  /// <summary>
  /// Confirms the currently selected error for the given device.
  /// </summary>
  [RelayCommand]
  private void ConfirmError(object commandTarget)
  {
    ErrorType? errorType = _diagramService.SelectedErrorType;

    // Nothing happens unless the target is a DiagramEntity and an error type is selected.
    if (commandTarget is not DiagramEntity device || !errorType.HasValue)
    {
      return;
    }

    // The error is confirmed twice: once for the interface now shown and once in the Device
    // context.
    ErrorContext context = DisplaySecondaryInterface ? ErrorContext.SecondaryInterface : ErrorContext.PrimaryInterface;

    _errorCountersService.ConfirmError(device.EntityId, errorType.Value, context);
    _errorCountersService.ConfirmError(device.EntityId, errorType.Value, ErrorContext.Device);
  }

  [RelayCommand]
  private async Task Identify(object args)
  {
    if (args is not DiagramEntity device)
    {
      return;
    }

    try
    {
      // Only locked-entity and communication failures are caught and shown as dialogs; the
      // identify is then still reported. Any other exception propagates and skips the analytics
      // call.
      await device.Identify();
    }
    catch (EntityLockedException)
    {
      _ = await _navigliDialogService.ShowDialog(builder => builder
        .UseEntityLockedDialogTemplate()
        .Build());
    }
    catch (CommunicationException ex)
    {
      _ = await _navigliDialogService.ShowDialog(builder => builder
        .UseOperationFailedDialogTemplate(ex, false)
        .Build());
    }

    _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.NetworkTab, 1);
  }

  [RelayCommand]
  private async Task ShowGrandLeader()
  {
    if (_showGrandLeaderCommand is null)
    {
      return;
    }

    await _showGrandLeaderCommand.ExecuteAsync(null);
  }

  [RelayCommand]
  private async Task FindDevice(string name)
  {
    if (string.IsNullOrWhiteSpace(name))
    {
      return;
    }

    DiagramLayoutInfo? layout = LayoutDefinition;
    // The match is a case-insensitive substring test on entity names in the current layout, so
    // "sw" matches "Switch-01". With no layout or no match, the not-found hint shows and the
    // flyout stays open.
    if (layout is null || !layout.Items.Any(x => x.Item is DiagramEntity entity && entity.Name.Contains(name, StringComparison.InvariantCultureIgnoreCase)))
    {
      IsDeviceNotFoundVisible = true;
      return;
    }

    IsFindDeviceFlyoutOpen = false;

    if (_findDeviceCommand is not null)
    {
      // The view command does the locating; this method only checks that a match exists first.
      await _findDeviceCommand.ExecuteAsync(name);
    }
  }

  /// <summary>
  /// Reports a zoom and pan to fit request has been invoked
  /// </summary>
  [RelayCommand]
  private void ReportZoomToFit(HotKeyCommandArgs? args)
  {
    _analyticsService.ReportHotkeyInteraction(HotkeyAction.Network_Diagram_ZoomToFit, args is not null);
  }

  /// <summary>
  /// Confirms all the selected devices or all the current errors if there are not any devices selected.
  /// </summary>
  [RelayCommand]
  private void ConfirmSelectedDevicesOrAllError(HotKeyCommandArgs? args)
  {
    // Reported before the selected-error check, so it is recorded even when nothing is confirmed.
    _analyticsService.ReportHotkeyInteraction(HotkeyAction.Network_ClearSelectedError, args is not null);

    if (_diagramService.SelectedErrorType is not { } selectedError)
    {
      return;
    }

    // The query is lazy, so the selection is read again by Any and by the loop.
    IEnumerable<DiagramEntity> devices = DisplaySecondaryInterface
      ? _diagramService.SecondaryDiagramDevices.Values.OfType<DiagramEntity>().Where(x => x.IsSelected)
      : _diagramService.PrimaryDiagramDevices.Values.OfType<DiagramEntity>().Where(x => x.IsSelected);

    if (!devices.Any())
    {
      // With nothing selected, the selected error type is confirmed for all entities in all three
      // contexts.
      _errorCountersService.ConfirmErrorType(selectedError, ErrorContext.Device);
      _errorCountersService.ConfirmErrorType(selectedError, ErrorContext.PrimaryInterface);
      _errorCountersService.ConfirmErrorType(selectedError, ErrorContext.SecondaryInterface);
    }
    else
    {
      ErrorContext context = DisplaySecondaryInterface ? ErrorContext.SecondaryInterface : ErrorContext.PrimaryInterface;

      foreach (EntityId entityId in devices.Select(x => x.EntityId))
      {
        _errorCountersService.ConfirmError(entityId, selectedError, context);
        _errorCountersService.ConfirmError(entityId, selectedError, ErrorContext.Device);
      }
    }
  }

  partial void OnFindNameChanged(string? value)
  {
    // Any edit of the search text hides the not-found hint, through the dispatcher.
    _dispatcherService.RunOnUiThread(() => IsDeviceNotFoundVisible = false);
  }

  partial void OnMeasurementModeChanged(NetworkDiagramMeasurementMode value)
  {
    // The new mode is written back to the settings before it is reported to analytics.
    _settingsService.NetworkDiagramSettings.Type = value;

    _analyticsService.ReportNetworkDiagramMeasurementModeChanged(ToAnalyticsEnum(value));
    _analyticsService.CollectSelectedNetworkDiagramMeasurementMode(ToAnalyticsEnum(value));
  }

  partial void OnDisplaySecondaryInterfaceChanged(bool value)
  {
    // View commands that are still running are cancelled, because they target the diagram being
    // replaced.
    _showGrandLeaderCommand?.Cancel();
    _findDeviceCommand?.Cancel();

    // The passed value is the new side, so the current zoom is stored for the side being left.
    SaveInSettings(value);

    _dispatcherService.RunOnUiThread(() => LayoutDefinition = null);

    // On the first visit to a side the saved settings are null, and the event still carries that
    // null to the view.
    RestoreFromSettings(value
      ? _secondaryZoomAndPanSettings
      : _primaryZoomAndPanSettings);

    // The layout and the totals are rebuilt for the new side; the totals depend on the selected
    // error type, not on the side.
    UpdateBoxes(value);
    InvalidateErrorsCount();
  }

  private void SaveInSettings(bool displaySecondary)
  {
    // The view's state is captured as it is now; switching to secondary (true) stores it under
    // primary, and false stores it under secondary.
    ZoomAndPanSettings settings = new ZoomAndPanSettings(ZoomX, ZoomY, OffsetX, OffsetY);

    if (displaySecondary)
    {
      _primaryZoomAndPanSettings = settings;
    }
    else
    {
      _secondaryZoomAndPanSettings = settings;
    }
  }

  private void RestoreFromSettings(ZoomAndPanSettings? settings)
  {
    // The view listens to this event and applies the settings; with no subscriber nothing happens.
    RequestedZoomAndPanSettings?.Invoke(this, new RequestedZoomAndPanSettingsEventArgs(settings));
  }

  private void UpdateBoxes(bool displaySecondary)
  {
    // Rebuilding the layout hides any stale not-found hint from an earlier search.
    IsDeviceNotFoundVisible = false;

    Dictionary<ClockId, DiagramDevice> devices = displaySecondary
      ? _diagramService.SecondaryDiagramDevices
      : _diagramService.PrimaryDiagramDevices;

    // An empty dictionary gives a null layout without calling Arrange; for example, three devices
    // give a layout built from a list of those three.
    LayoutDefinition = devices.Count == 0 ? null : _layoutService.Arrange(devices.Values.ToList());
  }

  private void InvalidateErrorsCount()
  {
    ErrorType? errorType = _diagramService.SelectedErrorType;
    
    // With no error type selected, both totals are reset to zero.
    if (errorType.HasValue == false)
    {
      TotalPrimaryErrorsCount = 0;
      TotalSecondaryErrorsCount = 0;
      return;
    }

    if (errorType.Value == ErrorType.InterconnectedNetwork)
    {
      // The interconnected-network error is a single flag, so both totals become 1 when it is set
      // and 0 when it is not.
      int interconnectedErrorCount = _diagramService.HasInterconnectedNetworkError ? 1 : 0;

      TotalPrimaryErrorsCount = interconnectedErrorCount;
      TotalSecondaryErrorsCount = interconnectedErrorCount;
      return;
    }

    // Each total counts entities that have the error in that interface's context or in the Device
    // context.
    int primaryErrorsCount = _errorCountersService.GetNumberOfEntitiesWithError(errorType.Value, ErrorContext.PrimaryInterface, ErrorContext.Device);
    int secondaryErrorsCount = _errorCountersService.GetNumberOfEntitiesWithError(errorType.Value, ErrorContext.SecondaryInterface, ErrorContext.Device);

    TotalPrimaryErrorsCount = primaryErrorsCount;
    TotalSecondaryErrorsCount = secondaryErrorsCount;
  }

  /// <summary>
  /// Meters and Feet map to the matching analytics values; every other mode maps to Off.
  /// </summary>
  private static NetworkDiagramMeasurementModeAnalytics ToAnalyticsEnum(NetworkDiagramMeasurementMode mode) => mode switch
  {
    NetworkDiagramMeasurementMode.Meters => NetworkDiagramMeasurementModeAnalytics.Meters,
    NetworkDiagramMeasurementMode.Feet => NetworkDiagramMeasurementModeAnalytics.Feet,
    _ => NetworkDiagramMeasurementModeAnalytics.Off
  };
}
