using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;

namespace Model;

/// <summary>
/// Starts and stops the model services that listen to the controller service. Every one of them
/// reconnects: switching between online and offline mode stops them all, points the adapters at
/// the other endpoint and starts them again.
/// </summary>
public class StartableServicesManager : IServicesManager
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IReadOnlyList<IStartableService> _services;
    private readonly object _lock = new();

    /// <param name="services">The services in the order they start; they stop in reverse order.</param>
    public StartableServicesManager(IEnumerable<IStartableService> services)
    {
        _services = services.Where(service => service is not IServicesManager).ToList();
    }

    public void Start()
    {
        lock (_lock)
        {
            foreach (var service in _services)
            {
                _logger.Debug($"Starting {service.GetType().Name}");
                service.Start();
            }
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            foreach (var service in _services.Reverse())
            {
                _logger.Debug($"Stopping {service.GetType().Name}");
                service.Stop();
            }
        }
    }

    public Task StopReconnectableServices() => Task.Run(Stop);

    public Task StartReconnectableServices() => Task.Run(Start);
}
