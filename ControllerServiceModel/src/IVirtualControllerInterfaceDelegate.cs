/*
 * Sets device, stream and cluster names, the lock and the configuration of one entity by id. Each
 * call reports its outcome synchronously as an AemCommandStatus instead of through events.
 */
namespace ControllerServiceModel
{
	public interface IVirtualControllerInterfaceDelegate
	{
		/* Called for AEM Supporting entities to directly set the AEM state
		 */
		AemCommandStatus SetDeviceName(ulong entityId, string deviceName);
		AemCommandStatus SetStreamInputName(ulong entityId, ushort streamIndex, string streamName);
		AemCommandStatus SetStreamOutputName(ulong entityId, ushort streamIndex, string streamName);
		AemCommandStatus SetAudioClusterName(ulong entityId, ushort audioCluster, string clusterName);
		AemCommandStatus LockEntity(ulong entityId);
		AemCommandStatus SetConfiguration(ulong entityId, ushort configurationIndex);
	}
}
