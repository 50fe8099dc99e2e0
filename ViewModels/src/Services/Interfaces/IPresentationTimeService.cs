/*
 * Gives the presentation time state of an output stream, either once or while subscribing a
 * handler to its updates. Unsubscribing takes the same stream and handler pair.
 */
using System;
using Model.Controller;

namespace ViewModels.Services.Interfaces;

public interface IPresentationTimeService
{
    StreamPresentationTimeState ResolveStateForStream(IAvbOutputStream stream);

    StreamPresentationTimeState ObservePresentationTimeStateForStream(
        IAvbOutputStream stream, 
        EventHandler<StreamPresentationTimeStateUpdatedEventArgs> handler);

    void UnobservePresentationTimeStateForStream(
        IAvbOutputStream stream, 
        EventHandler<StreamPresentationTimeStateUpdatedEventArgs> handler);
}
