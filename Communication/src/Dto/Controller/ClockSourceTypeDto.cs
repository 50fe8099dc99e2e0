namespace Communication.Dto.Controller;

/// <summary>ClockSourceTypeDto.</summary>
public enum ClockSourceTypeDto
{
	/// <summary>The clock source is a local crystal oscillator.</summary>
	Internal,
	
	/// <summary>The clock source is from an external word or video clock.</summary>
	External,
	
	/// <summary>The clock source is from a clock input stream.</summary>
	ClockInputStream,
	
	/// <summary>The clock source is from an audio input stream.</summary>
	AudioInputStream,
}
