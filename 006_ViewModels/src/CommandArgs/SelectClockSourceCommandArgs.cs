using Model.Controller;
using ViewModels.CommonObservables;

namespace ViewModels.CommandArgs;

public partial class SelectClockSourceCommandArgs
{
	/// <summary>
	/// Device whose clock source is being chosen; paired with clockSource for a single command
	/// invocation.
	/// </summary>
	private readonly ObservableDevice device;

	private readonly ClockSource clockSource;

	private static nint[]? handles;

	private static ObservableDevice GetDevice(ref int index, ref int state, ref int token, SelectClockSourceCommandArgs instance)
	{
		ObservableDevice result = instance.device;
		// Both accessors reset state to 0 after reading.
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
