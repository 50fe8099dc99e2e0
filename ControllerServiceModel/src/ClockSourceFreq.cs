/*
 * Lists the two clock source frequency choices, valued 0 and 1.
 */
namespace ControllerServiceModel
{
	public enum ClockSourceFreq
	{
		crf48_0 = 0,
		crf44_1 = 1,
	}
}
