/*
 * Holds the device and clock source for a clock-source selection, both set once in the constructor
 * and read-only afterwards. Each public property reads its field through a static helper that
 * takes the instance plus three counters created by the getter.
 */
using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.CommandArgs;

public partial class SelectClockSourceCommandArgs
{
	private readonly ObservableDevice device;

	private readonly ClockSource clockSource;

	private static nint[]? handles;

	public SelectClockSourceCommandArgs(ObservableDevice device, ClockSource clockSource)
	{
		this.device = device;
		this.clockSource = clockSource;
	}

	public ObservableDevice Device
	{
		// The three locals are fresh on each read and dropped afterwards, so anything the helper
		// writes to them has no effect outside this getter.
		get { int index = 0, state = 0, token = 0; return GetDevice(ref index, ref state, ref token, this); }
	}

	public ClockSource ClockSource
	{
		get { int index = 0, state = 0, token = 0; return GetClockSource(ref index, ref state, ref token, this); }
	}

	private static ObservableDevice GetDevice(ref int index, ref int state, ref int token, SelectClockSourceCommandArgs instance)
	{
		ObservableDevice result = instance.device;
		state = 0;
		return result;
	}

	private static ClockSource GetClockSource(ref int index, ref int state, ref int token, SelectClockSourceCommandArgs instance)
	{
		ClockSource result = instance.clockSource;
		state = 0;
		return result;
	}

}
