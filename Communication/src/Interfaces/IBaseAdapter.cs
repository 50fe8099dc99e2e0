namespace Communication.Interfaces;

/// <summary>
///     An adapter that listens to one event stream of the controller service.
/// </summary>
public interface IBaseAdapter
{
    /// <summary>
    ///     The adapter's name, for error reports.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     The version of the protocol that the adapter speaks, for error reports.
    /// </summary>
    string ProtocolVersion { get; }

    /// <summary>
    ///     Starts listening to the events; the task ends when the listening ends.
    /// </summary>
    Task StartListening();

    /// <summary>
    ///     Stops listening to the events.
    /// </summary>
    void StopListening();
}

/// <summary>
///     An adapter that raises <see cref="EventReceived"/> for each event of its stream.
/// </summary>
/// <typeparam name="TEventArgs">The event args of the stream</typeparam>
public interface IBaseAdapter<TEventArgs> : IBaseAdapter
    where TEventArgs : EventArgs
{
    event EventHandler<TEventArgs> EventReceived;
}
