namespace Communication.Interfaces.Counters;

/// <summary>
///     Adapter of the input stream counters.
/// </summary>
public interface IInputStreamCountersAdapter : IBaseAdapter<InputStreamCountersReceivedEventArgs>
{
}
