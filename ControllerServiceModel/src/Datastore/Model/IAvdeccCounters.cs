using System;

namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// None is a query value, not a counter.
	/// </summary>
	public enum EntityCountersType
	{
		/// <summary>
		/// None is not a real counter and is used for queries
		/// </summary>
		None,

		AecpTimeout,
		AecpRetry,
		/// <summary>
		/// Times the gPTP grandmaster seen by an AVB interface of the entity changed.
		/// </summary>
		GptpGrandmasterChanged,
	}

	/// <summary>
	/// Flag values, so types can be combined in a query. Bits 4 to 7 are unused.
	/// </summary>
	[Flags]
	public enum StreamInputCountersType
	{
		/// <summary>
		/// None is not a real counter and is used for queries
		/// </summary>
		None = 0,

		MediaLocked = 1,
		MediaUnlocked = 1 << 1,
		StreamInterrupted = 1 << 2,
		SeqNumMismatch = 1 << 3,

		UnsupportedFormat = 1 << 8,
		LateTimestamp = 1 << 9,
		EarlyTimestamp = 1 << 10,
		FramesRx = 1 << 11,
	}
}
