/*
 * Gives out IDevicesService through the service container only when asked, not at construction.
 */
using Microsoft.Extensions.DependencyInjection;
using Model.Controller;

namespace TelbeVo.Services;

public class DevicesServiceProvider : IDevicesServiceProvider
{
    private readonly IServiceProvider _serviceProvider;

    public DevicesServiceProvider(IServiceProvider serviceProvider) => _serviceProvider = serviceProvider;

    /// <summary>
    /// Each access asks the container again.
    /// </summary>
    public IDevicesService DevicesService => _serviceProvider.GetRequiredService<IDevicesService>();

    public IDevicesService GetService() => DevicesService;
}
