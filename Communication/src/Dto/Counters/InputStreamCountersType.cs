namespace Communication.Dto.Counters;

/// <summary>InputStreamCountersType.</summary>
[Flags]
public enum InputStreamCountersType
{
	/// <summary>None.</summary>
	None = 0,

	/// <summary>IEEE17221AemInputStreamCounters_STREAM_INTERRUPTED.</summary>
	StreamInterrupted = 1 << 2,

	/// <summary>IEEE17221AemCommonCounters_SEQ_NUM_MISMATCH: The number of times that a received AVTPDU does not have the seq_num field in the inter-frame-sequential order expected.</summary>
	SeqNumMismatch = 1 << 3,

	/// <summary>IEEE17221AemInputStreamCounters_UNSUPPORTED_FORMAT: When the input stream is not a supported AVTPDU the counter shall increment.</summary>
	UnsupportedFormat = 1 << 8,

	/// <summary>IEEE17221AemInputStreamCounters_LATE_TIMESTAMP.</summary>
	LateTimestamp = 1 << 9,

	/// <summary>IEEE17221AemInputStreamCounters_EARLY_TIMESTAMP.</summary>
	EarlyTimestamp = 1 << 10,
}
