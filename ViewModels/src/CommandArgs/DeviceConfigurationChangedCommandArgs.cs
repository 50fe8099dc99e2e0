/*
 * Bundles a device wrapper with a configuration into one command argument; both values are fixed
 * at construction and cannot be reassigned.
 */
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.CommandArgs;

public class DeviceConfigurationChangedCommandArgs(ObservableDevice device, IConfiguration configuration)
{
    #region Properties

    public ObservableDevice Device { get; } = device;
    public IConfiguration Configuration { get; } = configuration;

    #endregion Properties
}
