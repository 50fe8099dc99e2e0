/*
 * Holds one online controller and a lock-guarded table of offline controllers keyed by a ushort
 * index. CreateOfflineController hands out the lowest free index, and RemoveOfflineController
 * stops an entry and frees its index. GetController returns the online controller whatever index
 * is passed.
 */
using ControllerServiceModel;
using NLog;

namespace ControllerService;

public class ControllerManager : IControllerManager
{
    private static readonly Logger _logger;
    private readonly OnlineControllerService _onlineController;
    private readonly IAvdeccEntitiesControllerFactory _controllerFactory;
    /// <summary>
    /// Keyed and sorted by index; every method that touches it holds _locker.
    /// </summary>
    private readonly SortedList<ushort, IControllerAgregator> _offlineServices;
    private readonly IFeatureFlagsService _featureFlagsService;
    private readonly object _locker;

    public ControllerManager(ControllerServiceConfig config, IFeatureFlagsService featureFlagsService)
    {
        _offlineServices = new SortedList<ushort, IControllerAgregator>();
        _onlineController = new OnlineControllerService(config, featureFlagsService);
        _controllerFactory = config.ControllerFactory;
        _locker = new object();
        _featureFlagsService = featureFlagsService;

        _logger.Info("ControllerManager setup complete");
    }

    static ControllerManager()
    {
        _logger = LogManager.GetCurrentClassLogger();
    }

    public IControllerAgregator GetController(ushort networkInterfaceIndex)
    {
        return _onlineController;
    }

    public IControllerAgregator OnlineController => _onlineController;

    /// <summary>
    /// Stops every offline controller, then the online one.
    /// </summary>
    public void Stop()
    {
        lock (_locker)
        {
            foreach (var offlineService in _offlineServices.Values)
            {
                offlineService.Stop();
            }
            // Clearing the table inside the lock means the next CreateOfflineController starts
            // numbering at 0 again.
            _offlineServices.Clear();
        }

        // The online controller is stopped outside the lock, since _locker guards only the offline
        // table.
        _onlineController.Stop();
        _logger.Info("ControllerManager stopped");
    }

    public IControllerAgregator CreateOfflineController()
    {
        lock (_locker)
        {
            // Count is the fallback when keys 0 to Count-1 are all taken: keys {0,2} give Count 2
            // and the loop finds 1, while keys {0,1} give index 2.
            var index = (ushort)_offlineServices.Count;

            for (ushort candidate = 0; candidate < _offlineServices.Count; candidate++)
            {
                if (!_offlineServices.ContainsKey(candidate))
                {
                    index = candidate;
                    break;
                }
            }

            var offlineService = new OfflineControllerService(_controllerFactory, index, _featureFlagsService);
            _offlineServices.Add(index, offlineService);

            return offlineService;
        }
    }

    public void RemoveOfflineController(ushort networkInterfaceIndex)
    {
        lock (_locker)
        {
            if (_offlineServices.TryGetValue(networkInterfaceIndex, out var offlineService))
            {
                offlineService.Stop();
                // The freed index becomes available to the next CreateOfflineController.
                _offlineServices.Remove(networkInterfaceIndex);
            }
        }
    }
}
