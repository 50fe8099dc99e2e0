namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// Link state of one AVB interface of the entity.
	/// </summary>
	public class AvbInterfaceInfoStatus(ulong entityId, ushort interfaceIndex, bool isOnline)
	{
		public ulong EntityID { get; } = entityId;

		public ushort InterfaceIndex { get; } = interfaceIndex;

		public bool IsOnline { get; } = isOnline;
	}
}
