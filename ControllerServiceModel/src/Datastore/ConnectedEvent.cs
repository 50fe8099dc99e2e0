/*
 * Immutable event describing one connection: listener and talker entity ids, their stream indices
 * and the connection type, all fixed at construction.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// A listener stream got connected to a talker stream.
	/// </summary>
	public class ConnectedEvent(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex, AvdeccConnectionType connectionType)
	{
		/// <summary>
		/// Each entity id pairs with the stream index that follows it.
		/// </summary>
		public ulong ListenerEntityId { get; } = listenerEntityId;

		public ushort ListenerStreamIndex { get; } = listenerStreamIndex;

		public ulong TalkerEntityId { get; } = talkerEntityId;

		public ushort TalkerStreamIndex { get; } = talkerStreamIndex;

		public AvdeccConnectionType ConnectionType { get; } = connectionType;
	}
}
