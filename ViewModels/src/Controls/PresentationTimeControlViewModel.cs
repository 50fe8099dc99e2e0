/*
 * Shows a stream's presentation time as a fixed list of selectable presets and keeps their checked
 * and enabled flags, an error flag and an editability flag in step with the stream, its parent
 * device, the app's processing state and the per-stream state from the presentation-time service.
 * The constructor subscribes to all four sources, and each notification leads to UpdateState,
 * which recomputes every flag from current values. Checking a preset that differs from the
 * stream's value hands it to PresentationTimeChangedDelegate, which by default pushes the value to
 * the stream on the UI thread. Dispose undoes the constructor's stream, device, app-state and
 * service subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Controls;

public partial class PresentationTimeControlViewModel : ObservableObject, IPresentationTimeControlViewModel, IDisposable
{
    /// <summary>
    /// Built once in the static constructor and shared by every instance; each value becomes one
    /// entry of Presets, in the same order.
    /// </summary>
    private static readonly PresentationTime[] _predefinedPresets;

    [ObservableProperty]
    private string _formattedPresentationTime;

    [ObservableProperty]
    private bool _canChangePresentationTime;

    [ObservableProperty]
    private bool _isPresentationTimeError;

    [ObservableProperty]
    private bool _isPresentationTimeFlyoutOpen;

    private readonly ObservableOutputStream _stream;
    private readonly ObservableDevice _parentDevice;
    private readonly IPresentationTimeService _presentationTimeService;
    private readonly IMainAppStateService _appStateService;
    private readonly IDispatcherService _dispatcherService;
    private readonly INavigliDialogService _dialogService;
    private readonly IAnalyticsService _analyticsService;

    public IReadOnlyList<PresentationTimeSelectableItem> Presets { get; }

    /// <summary>
    /// Defaults to PresentationTimeChanged in the constructor; an object initializer runs after it
    /// and can replace or null it, and with null a checked preset only refreshes state.
    /// </summary>
    public Action<PresentationTimeSelectableItem>? PresentationTimeChangedDelegate { get; init; }

    public string LockingTooltip { get; init; }

    public ApplicationPlace OriginPlace { get; }

    public PresentationTimeControlViewModel(ObservableOutputStream stream, ApplicationPlace originPlace, IPresentationTimeService presentationTimeService,
        IMainAppStateService appStateService, IDispatcherService dispatcherService, INavigliDialogService dialogService, IAnalyticsService analyticsService)
    {
        _stream = stream;
        _parentDevice = stream.ParentDevice;
        OriginPlace = originPlace;
        _presentationTimeService = presentationTimeService;
        _appStateService = appStateService;
        _dispatcherService = dispatcherService;
        _dialogService = dialogService;
        _analyticsService = analyticsService;
        LockingTooltip = string.Empty;
        PresentationTimeChangedDelegate = PresentationTimeChanged;

        // The state returned when observation starts seeds the presets' flags; Presets must be
        // assigned before UpdateState runs because UpdateState iterates it.
        Presets = GeneratePresetList(_presentationTimeService.ObservePresentationTimeStateForStream(stream.CoreStream, ObservedStreamPresentationTimeStateChanged));
        _stream.PropertyChanged += TalkerStreamPropertyChanged;
        _parentDevice.PropertyChanged += ParentDevicePropertyChanged;
        _appStateService.IsProcessingChanged += IsProcessingChanged;
        UpdateState();
    }

    // The service and the app state may report off the UI thread; the state is refreshed on it.
    private void IsProcessingChanged(object? sender, AppProcessingChangedEventArgs e) => _dispatcherService.EnqueueOnUiThread(UpdateState);

    private void ObservedStreamPresentationTimeStateChanged(object? sender, StreamPresentationTimeStateUpdatedEventArgs e) => _dispatcherService.EnqueueOnUiThread(UpdateState);

    static PresentationTimeControlViewModel()
    {
        _predefinedPresets =
        [
            new PresentationTime(250_000),
            new PresentationTime(500_000),
            new PresentationTime(1_000_000),
            new PresentationTime(1_500_000),
            new PresentationTime(2_000_000)
        ];
    }

    public void Dispose()
    {
        _stream.PropertyChanged -= TalkerStreamPropertyChanged;
        _parentDevice.PropertyChanged -= ParentDevicePropertyChanged;
        _appStateService.IsProcessingChanged -= IsProcessingChanged;

        _presentationTimeService.UnobservePresentationTimeStateForStream(_stream.CoreStream, ObservedStreamPresentationTimeStateChanged);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs on whatever thread raised the event, for any property name, without going through the
    /// dispatcher.
    /// </summary>
    private void TalkerStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateState();
    }

    private void ParentDevicePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        FormattedPresentationTime = _stream.FormattedPresentationTime;
        // Every condition must hold, so a locked, offline or uncontrollable device, or a running
        // app operation, each disables changes on its own.
        CanChangePresentationTime = !_parentDevice.IsLocked && _parentDevice.IsControllable && _parentDevice.IsOnline && !_appStateService.IsProcessing;

        var currentState = _presentationTimeService.ResolveStateForStream(_stream.CoreStream);
        // When the stream has no presentation time, IsPresentationTimeError keeps its previous
        // value.
        if (_stream.PresentationTime is { } presentationTime)
        {
            // The error is set when the current value is at or below the service's minimum valid
            // value.
            IsPresentationTimeError = currentState.MinValidPresentationTime >= presentationTime;
        }

        foreach (var item in Presets)
        {
            item.IsEnabled = item.PresentationTime >= currentState.MinValidPresentationTime;
            // A preset checked here matches the stream's value, so SelectableItemPropertyChanged
            // returns at its equality guard and nothing is re-sent.
            item.IsChecked = item.PresentationTime == _stream.PresentationTime;
        }
    }

    private IReadOnlyList<PresentationTimeSelectableItem> GeneratePresetList(StreamPresentationTimeState currentState)
    {
        return [.. _predefinedPresets.Select(presetTimeSpan =>
        {
            var item = new PresentationTimeSelectableItem(presetTimeSpan)
            {
                IsChecked = _stream.PresentationTime == presetTimeSpan,
                IsEnabled = currentState.MinValidPresentationTime <= presetTimeSpan,
            };
            item.PropertyChanged += SelectableItemPropertyChanged;
            return item;
        })];
    }

    private void PresentationTimeChanged(PresentationTimeSelectableItem presentationTimeItem)
    {
        // Analytics are reported before the set is attempted, so a failed change is still
        // reported.
        _dispatcherService.RunOnUiThreadAsync(async () =>
        {
            _analyticsService.ReportPresentationTimeChanged(presentationTimeItem.PresentationTime, OriginPlace.ToAnalytics());
            try
            {
                await _stream.SetPresentationTimeInternal(presentationTimeItem.PresentationTime);
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException leads to the failure dialog; other exception types
                // are not handled here.
                await _dialogService.ShowDialog(builder
                    => builder.UseOperationFailedDialogTemplate(ex).Build());
            }
        });
    }

    private void SelectableItemPropertyChanged(object? sender, PropertyChangedEventArgs args)
    {
        if (args.PropertyName is not nameof(PresentationTimeSelectableItem.IsChecked))
        {
            return;
        }
        if (sender is not PresentationTimeSelectableItem item)
        {
            return;
        }
        if (!item.IsChecked)
        {
            return;
        }
        // This skips items whose checked state only mirrors the current value, as when UpdateState
        // sets it.
        if (_stream.PresentationTime == item.PresentationTime)
        {
            return;
        }
        // The stream still holds the old value at this point, so UpdateState unchecks the newly
        // chosen item and re-checks the old one (which returns early at the guard above); the new
        // choice shows as checked once the stream's own change notification triggers UpdateState
        // again.
        UpdateState();
        PresentationTimeChangedDelegate?.Invoke(item);
    }
}
