using ControllerServiceModel.Datastore.Model;

namespace ControllerService.Datastore.Model
{
	/// <summary>
	/// The device system an entity belongs to. Default is the system id of an entity that
	/// supports systems and is in none.
	/// </summary>
	public class DeviceSystemId(bool isSupported, ulong? systemId, string name) : IDeviceSystemId
	{
		public static DeviceSystemId Default { get; } = new(true, 0, string.Empty);

		public bool IsSupported { get; } = isSupported;

		public ulong? SystemId { get; } = systemId;

		public string Name { get; } = name;
	}
}
