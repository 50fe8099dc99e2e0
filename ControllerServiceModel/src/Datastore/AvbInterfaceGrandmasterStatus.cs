namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// The gPTP grandmaster seen on one AVB interface of the entity.
	/// </summary>
	public class AvbInterfaceGrandmasterStatus(ulong entityId, ushort interfaceIndex, ulong grandmasterId, byte domainNumber)
	{
		public ulong EntityID { get; } = entityId;

		public ushort InterfaceIndex { get; } = interfaceIndex;

		public ulong GPTPGrandmasterId { get; } = grandmasterId;

		public byte DomainNumber { get; } = domainNumber;
	}
}
