/*
 * Event data that carries one StreamPresentationTimeState, set in the constructor and exposed
 * read-only through State.
 */
using System;

namespace ViewModels.Services.Interfaces;

public class StreamPresentationTimeStateUpdatedEventArgs : EventArgs
{
    private readonly StreamPresentationTimeState _state;

    public StreamPresentationTimeStateUpdatedEventArgs(StreamPresentationTimeState state) => _state = state;

    public StreamPresentationTimeState State => _state;
}
