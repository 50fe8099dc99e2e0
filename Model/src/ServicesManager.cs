/*
 * Gathers communication services into two lists. The panic button, status changed, helpdesk status
 * and CPU info services go into the network list; the Countly service goes into the reconnectable
 * list and starts connecting in the background. StartListening starts the network list, while
 * StopListening and Reconnect act on the reconnectable list. The lists are only ever appended to,
 * so a service set up twice is held twice.
 */
using Communication;
using Communication.CountlyService;
using Communication.CpuInfoSenderService;
using Communication.PanicButtonService;
using Communication.RemoteDesktopService;
using Communication.TCPConnectivityService;
using Hardware.Status;
using Hardware.StepperMotor;
using NLog;

namespace Model;

public class ServicesManager : IServicesManager, IStartableService
{
    private static readonly Logger _logger;
    /// <summary>
    /// Services that Reconnect stops and restarts; filled by SetUpCountlyService.
    /// </summary>
    private List<IStartableService> _reconnectableServices;
    /// <summary>
    /// Services started by StartListening.
    /// </summary>
    private List<IStartableService> _networkServices;
    
    static ServicesManager()
    {
        _logger = LogManager.GetCurrentClassLogger();
    }

    public void SetUpCountlyService(string countlyServerUrl)
    {
        _logger.Debug($"Trying to create countly service with creds {countlyServerUrl}");
        // Passes a ten-second timespan to the Countly service along with the server URL.
        ICountlyService countlyService = new CountlyService(TimeSpan.FromSeconds(10), countlyServerUrl);
        _reconnectableServices.Add(countlyService);
        // Connect runs on a thread-pool task that is not awaited, so this method returns and logs
        // before the connection finishes.
        Task.Run(() => countlyService.Connect());
        _logger.Debug($"Created countly service");
    }

    public void SetUpPanicButtonService(StoragePositionPanicButtonService panicButtonService)
    {
        _logger.Debug($"Trying to create panic button service");
        _networkServices.Add(panicButtonService);
        _logger.Debug($"Created panic button service");
    }
    
    public void SetUpPanicButtonService(SpeedPanicButtonService panicButtonService)
    {
        _logger.Debug($"Trying to create panic button service");
        _networkServices.Add(panicButtonService);
        _logger.Debug($"Created panic button service");
    }

    public void SetUpRemoteDesktopService()
    {
        _logger.Debug($"Trying to create remote desktop service with creds");
    }
    
    public void SetUpStatusChangedService(StatusChangedService statusChangedService)
    {
        _logger.Debug($"Trying to create status changed service");
        _networkServices.Add(statusChangedService);
        _logger.Debug($"Created status changed service");
    }
    
    public void SetUpStatusForHelpdeskService(ExtendedMovementStatus extendedMovementStatus)
    {
        _logger.Debug($"Trying to create status for helpdesk service");
        _networkServices.Add(new StatusForHelpdeskService(extendedMovementStatus));
        _logger.Debug($"Created status for helpdesk service");
    }

    public void SetUpCpuInfoSenderService(CpuInfoSenderService cpuInfoSenderService)
    {
        _logger.Debug($"Trying to create cpu info sender service");
        _networkServices.Add(cpuInfoSenderService);
        _logger.Debug($"Created cpu info sender service");
    }

    public async Task Reconnect()
    {
        // All stops run concurrently, and every one must complete before any restart begins.
        await Task.WhenAll(_reconnectableServices.Select(r => r.StopListening()));
        // The StartListening tasks are discarded, so Reconnect finishes once the starts are
        // launched, not when they complete.
        _reconnectableServices.ForEach(r => r.StartListening());
    }

    public Task StartListening()
    {
        // Each service's start task is discarded, and an already completed task is returned at
        // once.
        _networkServices.ForEach(r => r.StartListening());
        return Task.CompletedTask;
    }

    public Task StopListening()
    {
        // Each stop task is discarded, so callers cannot wait for the services to stop.
        _reconnectableServices.ForEach(s => s.StopListening());
        return Task.CompletedTask;
    }
}
