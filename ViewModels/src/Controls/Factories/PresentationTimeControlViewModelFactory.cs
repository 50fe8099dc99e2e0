/*
 * Keeps the five services given to its constructor and, on each CreateForStream call, builds a new
 * presentation-time control view model for the given output stream and application place. Nothing
 * is cached, so every call returns a separate view model, while all of them share the same service
 * instances held by the factory.
 */
using Model.Analytics;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Controls.Factories;

/// <summary>
/// Creates one presentation-time control per output stream and place, handing over all injected
/// services.
/// </summary>
public class PresentationTimeControlViewModelFactory : IPresentationTimeControlViewModelFactory
{
    private readonly IPresentationTimeService _presentationTimeService;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly IDispatcherService _dispatcherService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IAnalyticsService _analyticsService;

    /// <summary>
    /// The services are stored without null checks, so a null service is passed on unchanged to
    /// every view model built later.
    /// </summary>
    public PresentationTimeControlViewModelFactory(IPresentationTimeService presentationTimeService, IMainAppStateService mainAppStateService,
        IDispatcherService dispatcherService, INavigliDialogService navigliDialogService, IAnalyticsService analyticsService)
    {
        _presentationTimeService = presentationTimeService;
        _mainAppStateService = mainAppStateService;
        _dispatcherService = dispatcherService;
        _navigliDialogService = navigliDialogService;
        _analyticsService = analyticsService;
    }

    public PresentationTimeControlViewModel CreateForStream(
        ObservableOutputStream observable,
        ApplicationPlace applicationPlace)
    {
        // Only the stream is checked; the application place is a value passed as given.
        ArgumentNullException.ThrowIfNull(observable);
        
        // Arguments are positional, so their order must follow the view model constructor's
        // parameter list.
        return new PresentationTimeControlViewModel(
            observable,
            applicationPlace,
            _presentationTimeService,
            _mainAppStateService,
            _dispatcherService,
            _navigliDialogService,
            _analyticsService
            );
    }
}
