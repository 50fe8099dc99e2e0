/*
 * Supplies an IDevicesService instance to callers through a single accessor.
 */
namespace Model.Controller
{
    public interface IDevicesServiceProvider
    {
        IDevicesService GetService();
    }
}
