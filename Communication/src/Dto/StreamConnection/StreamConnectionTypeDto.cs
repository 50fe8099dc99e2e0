namespace Communication.Dto.StreamConnection;

/// <summary>StreamConnectionTypeDto.</summary>
public enum StreamConnectionTypeDto
{
	/// <summary>The type is not yet known.</summary>
	Unknown,

	/// <summary>A CRF talker/listener.</summary>
	CRF,

	/// <summary>An Audio (or MIDI) talker/listener.</summary>
	Audio,
}
