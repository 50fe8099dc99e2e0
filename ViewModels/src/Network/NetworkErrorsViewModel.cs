/*
 * Shows one row per ErrorType with counts of affected entities, total and per context (Device,
 * SecondaryInterface, PrimaryInterface), read from the counters service. The constructor builds
 * the rows, restores the sort direction from settings, then subscribes to counter changes and
 * diagram property changes. Each handler patches the matching row in place and raises change
 * notification for TotalErrorsCount, which is summed on every read. Commands only forward confirm
 * requests to the counters service, so shown counts change once its change event comes back.
 * Selecting a row pushes its type to the diagram service and loads a localized description. Free
 * detaches both subscriptions.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Counters;
using NLog;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Network;

public partial class NetworkErrorsViewModel : ObservableObject, INetworkErrorsViewModel
{
    /// <summary>
    /// Called when
    /// an object that uses this interface is freed from memory.
    /// </summary>
    public event EventHandler? OnFree;

    /// <summary>
    /// Raised by the ToggleView command without changing any state here; listeners decide what
    /// toggling means.
    /// </summary>
    public event EventHandler? ViewToggled;

    private readonly IErrorCountersService _countersService;
    private readonly ILocalizationService _localizationService;
    private readonly IAppSettingsService _settingsService;
    private readonly IAnalyticsService _analyticsService;
    private readonly INetworkDiagramService _networkDiagramService;

    public ObservableCollection<NetworkErrorItem> Errors { get; }

    /// <summary>
    /// Recomputed from the rows on each read, so code that changes a row's total must raise
    /// PropertyChanged for this name itself, as both update handlers do.
    /// </summary>
    public int TotalErrorsCount => GetTotalErrorsCount();

    [ObservableProperty]
    private ListSortDirection _sortingDirection;

	[ObservableProperty]
	private NetworkErrorItem? _selectedError;

	[ObservableProperty]
	private string? _currentErrorDescription;

	/// <param name="countersService">Service providing counters of all errors present in the network.</param>
	/// <param name="localizationService">Service used for error descriptions localization.</param>
	/// <param name="settingsService">Service used to store application settings.</param>
	/// <param name="analyticsService">Service used for reporting analytical data.</param>
	/// <param name="networkDiagramService">Service used for contextual exchange of error data.</param>
	public NetworkErrorsViewModel(IErrorCountersService countersService, ILocalizationService localizationService,
									IAppSettingsService settingsService, IAnalyticsService analyticsService,
									INetworkDiagramService networkDiagramService)
	{
		_countersService = countersService;
		_localizationService = localizationService;
		_settingsService = settingsService;
		_analyticsService = analyticsService;
		_networkDiagramService = networkDiagramService;

		// Built before subscribing, so the handlers always search a full set of rows.
		Errors = GetNetworkErrorItems();

		// If the loaded direction differs from the field's default, the generated setter calls
		// OnSortingDirectionChanged, which saves the same value straight back to settings.
		FillDataFromLoadedSettings();

		networkDiagramService.PropertyChanged += UpdateInterconnectedNetworkErrorCounters;

		// Free removes both handlers again.
		_countersService.ErrorForEntityChanged += OnCounterUpdated;
	}

	[RelayCommand]
	private void ToggleView()
	{
		ViewToggled?.Invoke(this, EventArgs.Empty);
	}

	[RelayCommand]
	private void ClearTotalErrorsCount(HotKeyCommandArgs? args)
	{
		// The second argument is true only when hotkey args came with the command.
		_analyticsService.ReportHotkeyInteraction(HotkeyAction.Network_ClearAllErrors, args != null);
		// No row is reset here; rows change only when the counters service raises
		// ErrorForEntityChanged.
		_countersService.ConfirmAllErrors();
	}

	[RelayCommand]
	private void ClearPrimaryErrorsCount(NetworkErrorItem? error)
	{
		// Primary counts cover both the primary interface and the device contexts, so both are
		// confirmed; the command expects a non-null item.
		_countersService.ConfirmErrorType(error!.ErrorType, ErrorContext.PrimaryInterface);
		_countersService.ConfirmErrorType(error.ErrorType, ErrorContext.Device);
	}

	[RelayCommand]
	private void ClearSecondaryErrorsCount(NetworkErrorItem? error)
	{
		// Secondary counts cover only the secondary interface; the command expects a non-null item.
		_countersService.ConfirmErrorType(error!.ErrorType, ErrorContext.SecondaryInterface);
	}

    private void OnCounterUpdated(object? sender, ErrorForEntityChangedEventArgs e)
	{
		// Events whose IsErrorChanged is false are ignored entirely.
		if (e.IsErrorChanged)
		{
			var error = Errors.FirstOrDefault(item => item.ErrorType == e.ErrorType);
			if (error == null) return;

			// The total is re-queried across all contexts, and then only the event's own context
			// count is refreshed. For example, a Device event updates TotalAffectedDevicesCount
			// and DeviceErroredDevicesCount and leaves the primary and secondary counts as they
			// were.
			error.TotalAffectedDevicesCount = _countersService.GetNumberOfEntitiesWithError(e.ErrorType);
			var typedErrorCount = _countersService.GetNumberOfEntitiesWithError(e.ErrorType, e.ErrorContext);
			// The Device context feeds DeviceErroredDevicesCount.
			switch (e.ErrorContext)
			{
				case ErrorContext.Device:
					error.DeviceErroredDevicesCount = typedErrorCount;
					break;
				case ErrorContext.SecondaryInterface:
					error.SecondaryAffectedDevicesCount = typedErrorCount;
					break;
				case ErrorContext.PrimaryInterface:
					error.PrimaryAffectedDevicesCount = typedErrorCount;
					break;
			}
			OnPropertyChanged(nameof(TotalErrorsCount));
		}
	}

	private void UpdateInterconnectedNetworkErrorCounters(object? sender, PropertyChangedEventArgs e)
	{
		// The InterconnectedNetwork row is driven by the diagram service rather than the counters.
		// It is refreshed on any PropertyChanged from that service, whatever the property name.
		var interconnectedNetworkError = Errors.FirstOrDefault(error => error.ErrorType == ErrorType.InterconnectedNetwork);
		if (interconnectedNetworkError == null) return;
		// The diagram exposes only a flag, so the row shows 1 or 0. Total and device counts both
		// take that value, and the primary and secondary counts are left untouched.
		var diagramError = _networkDiagramService.HasInterconnectedNetworkError ? 1 : 0;
		interconnectedNetworkError.TotalAffectedDevicesCount = diagramError;
		interconnectedNetworkError.DeviceErroredDevicesCount = diagramError;
		OnPropertyChanged(nameof(TotalErrorsCount));
	}

	private void OnTabChanged(object? sender, TabChangedEventArgs e)
	{
		if (e.NewTab is not INetworkMainTabViewModel)
		{
			SelectedError = null;
		}
	}

	private ObservableCollection<NetworkErrorItem> GetNetworkErrorItems()
	{
		// No aggregate type is left out of the listed rows.
		Span<ErrorType> errorTypes = [];

		// With an empty exclusion list, every value from Enum.GetValues gets a row, in the enum's
		// value order.
		var errors = new List<ErrorType>(errorTypes.ToArray());
		var errorItems = new List<NetworkErrorItem>();
		var enumerator = Enum.GetValues(typeof(ErrorType)).GetEnumerator();
		while (enumerator.MoveNext())
		{
			var errorType = (ErrorType)enumerator.Current;

			if (errors.Contains(errorType)) continue;

            // Four queries are made per type. They are passed to the item in the order total,
            // Device, SecondaryInterface, PrimaryInterface.
            var totalErrorCount = _countersService.GetNumberOfEntitiesWithError(errorType);
			var routerErrorCount = _countersService.GetNumberOfEntitiesWithError(errorType, ErrorContext.Device);
			var linkErrorCount = _countersService.GetNumberOfEntitiesWithError(errorType, ErrorContext.SecondaryInterface);
			var switchErrorCount = _countersService.GetNumberOfEntitiesWithError(errorType, ErrorContext.PrimaryInterface);
			errorItems.Add(new NetworkErrorItem(errorType, ResolveErrorTypeName(errorType), totalErrorCount, routerErrorCount, linkErrorCount, switchErrorCount));
        }

        return new ObservableCollection<NetworkErrorItem>(errorItems);
	}

	private void FillDataFromLoadedSettings()
	{
		var settings = _settingsService.GetNetworkErrorSortingSetting();
		// Missing settings fall back to Ascending.
		SortingDirection = settings?.Direction ?? ListSortDirection.Ascending;
	}

	partial void OnSortingDirectionChanged(ListSortDirection value)
	{
		SaveLoadedSettings();
	}

	partial void OnSelectedErrorChanged(NetworkErrorItem? value)
	{
		// Clearing the selection also sets the diagram's selected type to null and clears the
		// description.
		_networkDiagramService.SelectedErrorType = value?.ErrorType;
		CurrentErrorDescription = value != null
									? ResolveErrorDescription(value.ErrorType)
									: null;
	}

	private void SaveLoadedSettings()
	{
		// Only the direction is chosen by the user; the sort column is always saved as the first, the name.
		_settingsService.SetNetworkErrorSortingSetting(new SortColumnOption(0, SortingDirection));
	}

	private int GetTotalErrorsCount()
	{
		// Sums the per-row totals, so rows with totals 2, 0 and 3 give 5. An entity with two error
		// types counts once under each type.
		return Errors.Sum(item => item.TotalAffectedDevicesCount);
	}

	private int GetPrimaryErrorsCount()
	{
		return Errors.Sum(item => item.PrimaryAffectedDevicesCount);
	}

	private int GetSecondaryErrorsCount()
	{
		return Errors.Sum(item => item.SecondaryAffectedDevicesCount);
	}

	private int GetTotalAffectedErroredDevicesCount()
	{
		return Errors.Sum(item => item.DeviceErroredDevicesCount);
	}

	private string? ResolveErrorDescription(ErrorType errorType)
	{
		return _localizationService.ResolveNetworkErrorDescriptionLocalization(errorType);
	}

	private string? ResolveErrorTypeName(ErrorType errorType)
	{
		return _localizationService.ResolveNetworkErrorNameLocalization(errorType);
	}

	public void Free()
	{
		// Both handlers are removed before OnFree is raised, so no counter or diagram update
		// reaches this object after its listeners are told it was freed.
		_countersService.ErrorForEntityChanged -= OnCounterUpdated;
		_networkDiagramService.PropertyChanged -= UpdateInterconnectedNetworkErrorCounters;
		OnFree?.Invoke(this, EventArgs.Empty);
	}
}
