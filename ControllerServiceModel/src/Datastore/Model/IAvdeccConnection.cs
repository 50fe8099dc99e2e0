namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// Tells clock reference (CRF) connections apart from audio connections.
	/// </summary>
	public enum AvdeccConnectionType
	{
		Unknown,
		/// <summary>
		/// CRF Connections will not show in query connection because of the sniffing
		/// demand + inflight messages might still indicate a possible to a query event
		/// </summary>
		CRF,
		Audio,
		/// <summary>
		/// The stream's formats are neither all audio nor all CRF.
		/// </summary>
		None,
		/// <summary>
		/// Made by the listener itself (fast connect), not by a controller command.
		/// </summary>
		Fast,
		RedundantFastConnect,
		/// <summary>
		/// Made by a bind command of this controller.
		/// </summary>
		Command,
		/// <summary>
		/// Made by channel-based routing.
		/// </summary>
		ChannelBased
	}

	public interface IAvdeccConnection
	{
		/// <summary>
		/// Listener entity that is subscribed to the stream
		/// </summary>
		ulong ListenerEntityId { get; }
		/// <summary>
		/// 0 Based index (network spec)
		/// </summary>
		ushort ListenerStreamIndex { get; }

		ulong TalkerEntityId { get; }
		/// <summary>
		/// 0 Based index (network spec)
		/// </summary>
		ushort TalkerStreamIndex { get; }

		AvdeccConnectionStatus Status { get; }

		AvdeccConnectionType ConnectionType { get; }

		/// <summary>
		/// Compares only the talker side of the connection.
		/// </summary>
		bool TalkerStreamEquals(object? other);

		/// <summary>
		/// Unqiue connection id
		/// </summary>
		AvdeccConnectionId Id { get; }

		/// <summary>
		/// The numbers have gaps, so do not assume a continuous range. The 2xx values mirror
		/// MsrpFailureCode offset by 200, and the 9xx values are ACMP, unknown and disconnect
		/// outcomes.
		/// </summary>
		public enum AvdeccConnectionStatus
		{
			CONNECTED = 0,
			TALKER_OFFLINE = 1,
			DIFFERENT_AVB_INTERFACES_ERROR = 3,
			DIFFERENT_GRANDMASTERS_ERROR = 5,
			TALKER_AND_LISTENER_AVB_INTERFACE_DOWN = 6,
			TALKER_AVB_INTERFACE_DOWN = 7,
			LISTENER_AVB_INTERFACE_DOWN = 8,
			NO_PACKET_ARRIVED_TO_LISTENER = 9,
			PACKETS_STOPPED_ARRIVING_TO_LISTENER = 10,
			PRESENTATION_TIME_OVER_MSRP_LATENCY_ERROR = 11,
			// Mapped from MsrpFailureCode
			MSRP_ERROR_UNKNOWN = 200,
			MSRP_ERROR_INSUFFICIENT_BANDWIDTH = 201,
			MSRP_ERROR_INSUFFICIENT_RESOURCES = 202,
			MSRP_ERROR_INSUFFICIENT_TRAFFIC_CLASS_BANDWIDTH = 203,
			MSRP_ERROR_STREAM_ID_IN_USE = 204,
			MSRP_ERROR_STREAM_DESTINATION_ADDRESS_IN_USE = 205,
			MSRP_ERROR_STREAM_PREEMPTED_BY_HIGHER_RANK = 206,
			MSRP_ERROR_LATENCY_HAS_CHANGED = 207,
			MSRP_ERROR_EGRESS_PORT_NOT_AVB_CAPABLE = 208,
			MSRP_ERROR_USE_DIFFERENT_DESTINATION_ADDRESS = 209,
			MSRP_ERROR_OUT_OF_MSRP_RESOURCES = 210,
			MSRP_ERROR_OUT_OF_MMRP_RESOURCES = 211,
			MSRP_ERROR_CANNOT_STORE_DESTINATION_ADDRESS = 212,
			MSRP_ERROR_PRIORITY_IS_NOT_AN_SR_CLASS = 213,
			MSRP_ERROR_MAX_FRAME_SIZE_TOO_LARGE = 214,
			MSRP_ERROR_MAX_FAN_IN_PORTS_LIMIT_REACHED = 215,
			MSRP_ERROR_FIRST_VALUE_CHANGED_FOR_STREAM_ID = 216,
			MSRP_ERROR_VLAN_BLOCKED_ON_EGRESS = 217,
			MSRP_ERROR_VLAN_TAGGING_DISABLED_ON_EGRESS = 218,
			MSRP_ERROR_SR_CLASS_PRIORITY_MISMATCH = 219,
			ACMP_ERROR = 901,
			UNKNOWN_ERROR = 903,
			/// <summary>
			/// DISCONNECT sits apart from the error ranges.
			/// </summary>
			DISCONNECT = 999,
		}
	}
}
