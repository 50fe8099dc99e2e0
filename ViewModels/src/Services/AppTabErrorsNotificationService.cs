/*
 * Tracks whether the network tab should show an error marker, and raises ErrorsChanged whenever
 * the AppTabErrors record changes. The constructor subscribes to tab navigation, per-entity error
 * counters and diagram property changes, then seeds the network flag from both services. Error
 * updates are ignored while a network main tab is selected, and switching to a tab clears that
 * tab's flag. Every change goes through the TabErrors setter, which compares records and skips
 * unchanged ones.
 */
using System.ComponentModel;
using Model.Counters;
using ViewModels.Navigation;
using ViewModels.Network;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public class AppTabErrorsNotificationService : IAppTabErrorsNotificationService
{
    private readonly IErrorCountersService _errorCountersService;

    private readonly INetworkDiagramService _networkDiagramService;

    private readonly INavigationService _navigationService;

    private AppTabErrors _tabErrors = new();

    public AppTabErrorsNotificationService(
        IErrorCountersService errorCountersService,
        INetworkDiagramService networkDiagramService,
        INavigationService navigationService)
    {
        _errorCountersService = errorCountersService;
        _networkDiagramService = networkDiagramService;
        _navigationService = navigationService;

        _navigationService.TabChanged += OnTabChanged;
        _errorCountersService.ErrorForEntityChanged += OnErrorForEntityChanged;
        _networkDiagramService.PropertyChanged += OnPropertyChanged;
        InitTabErrors();
    }

    public event EventHandler<AppTabErrorsChangedEventArgs>? ErrorsChanged;

    public void AddEventHandler(EventHandler<AppTabErrorsChangedEventArgs> eventHandler)
    {
        ErrorsChanged += eventHandler;
    }

    public void RemoveEventHandler(EventHandler<AppTabErrorsChangedEventArgs> eventHandler)
    {
        ErrorsChanged -= eventHandler;
    }

    public AppTabErrors GetAppTabErrors()
    {
        return _tabErrors;
    }

    private void OnErrorForEntityChanged(object? _, ErrorForEntityChangedEventArgs e)
    {
        // Interconnected-network errors are ignored here, and OnPropertyChanged reports them from
        // the diagram service's own flag.
        if (e.ErrorType == ErrorType.InterconnectedNetwork) return;

        UpdateNetworkTabError(e.IsErrorSet);
    }

    private void OnPropertyChanged(object? _, PropertyChangedEventArgs e)
    {
        // Any diagram property change re-reads the flag, whichever property changed.
        UpdateNetworkTabError(_networkDiagramService.HasInterconnectedNetworkError);
    }

    private void InitTabErrors()
    {
        TabErrors = TabErrors with { Network = HasNetworkErrorBasedOnServices };
    }

    private void OnTabChanged(object? _, TabChangedEventArgs e)
    {
        if (e.NewTab != null)
        {
            // Opening a tab clears its marker, so for example switching to the network tab sets
            // Network to false.
            TabErrors = TabErrors.WithTabError(e.NewTab, false);
        }
    }

    private bool HasNetworkErrorBasedOnServices => _errorCountersService.HasAnyError() || _networkDiagramService.HasInterconnectedNetworkError;

    private void UpdateNetworkTabError(bool isAnyError)
    {
        // While a network main tab is selected, the flag is neither set nor recomputed.
        if (_navigationService.SelectedTab is INetworkMainTabViewModel) return;

        if (isAnyError)
        {
            TabErrors = TabErrors with { Network = true };
        }
        else if (TabErrors.Network)
        {
            // A cleared error only lowers the flag when neither service still reports an error,
            // and if the flag is already false nothing changes.
            TabErrors = TabErrors with { Network = HasNetworkErrorBasedOnServices };
        }
    }

    public AppTabErrors TabErrors
    {
        get => _tabErrors;
        private set
        {
            // Equal records raise no event, so repeated identical updates stay silent.
            if (value.Equals(_tabErrors)) return;

            // The args are built before the field is overwritten, so they carry both the new and
            // the previous record.
            AppTabErrorsChangedEventArgs eventArgs = new(value, _tabErrors);
            _tabErrors = value;
            ErrorsChanged?.Invoke(this, eventArgs);
        }
    }
}
