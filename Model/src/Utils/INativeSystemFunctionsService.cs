/*
 * Wraps OS calls to prevent or allow sleep and to read a device id.
 */
namespace Model.Utils;

public interface INativeSystemFunctionsService
{
    void PreventOsSleep();
    void RevokeOsSleepPrevention();
    string GetDeviceId();
}
