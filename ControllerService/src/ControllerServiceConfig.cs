/*
 * Holds the settings for building a controller service: the three required collaborators, an
 * offline-test switch and extra network interface types.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using InterfaceType = ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType;

namespace ControllerService
{
	public record ControllerServiceConfig(INetworkInterfacesProvider NetworkInterfacesProvider, IAvdeccEntitiesControllerFactory ControllerFactory, ISettingsManager SettingsManager)
	{
		public bool TestOffline { get; init; }
		public InterfaceType[] AdditionalInterfaceTypes { get; init; }
	}
}
