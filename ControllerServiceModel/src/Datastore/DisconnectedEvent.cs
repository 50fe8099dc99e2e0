namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// A listener stream got disconnected.
	/// </summary>
	public class DisconnectedEvent(ulong listenerEntityId, ushort listenerStreamIndex)
	{
		public ulong ListenerEntityId { get; } = listenerEntityId;

		public ushort ListenerStreamIndex { get; } = listenerStreamIndex;
	}
}
