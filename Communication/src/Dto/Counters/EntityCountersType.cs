namespace Communication.Dto.Counters;

/// <summary>EntityCountersType.</summary>
[Flags]
public enum EntityCountersType
{
	/// <summary>None.</summary>
	None = 0,

	/// <summary>IEEE17221AemCommandTimeout: Indicates that the AEM-AECP retry count has been exceeded, which means that no matching response was received for the numerous AEM-AECP commands sent by the entity.</summary>
	AecpTimeout = 1 << 0,

	/// <summary>IEEE17221AemCommandRetry.</summary>
	AecpRetry = 1 << 1,
}
