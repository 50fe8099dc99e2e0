/*
 * Reports an entity's system id, which is nullable, alongside its support flag.
 */
namespace ControllerServiceModel.Datastore.Model
{
	public interface IDeviceSystemId
	{
		bool IsSupported { get; }
		ulong? SystemId { get; }
		string Name { get; }
	}
}
