/*
 * Kinds of clock source: internal, external, or taken from a clock or audio input stream.
 */
namespace Model.Controller;

public enum ClockSourceType
{
	Internal,
	External,
	ClockInputStream,
	AudioInputStream
}
