/*
 * Packs the generator, listener and source view model lists and the listener's connected input
 * stream into event data for a navigation request, assigned once in the constructor.
 */
using System;
using System.Collections.Generic;
using Model;
using ViewModels.CommonObservables;
using ViewModels.Routing;

namespace ViewModels.Navigation;

public class NavigationRequestedEventArgs : EventArgs
{
    public List<ObservableGenerator> GeneratorViewModels { get; }
    public List<ObservableListener> ListenerViewModels { get; }
    public List<ObservableDevice> SourceViewModels { get; }
    public ConnectedInputStream ListenerStreamInformation { get; }

    /// <summary>
    /// Lists are kept by reference without null checks, so later caller changes show through.
    /// </summary>
    public NavigationRequestedEventArgs
        (List<ObservableGenerator> generatorViewModels, List<ObservableListener> listenerViewModels, List<ObservableDevice> selectedDeviceViewModels, ConnectedInputStream listenerStreamInformation)
    {
        GeneratorViewModels = generatorViewModels;
        ListenerViewModels = listenerViewModels;
        // SourceViewModels receives the selectedDeviceViewModels argument.
        SourceViewModels = selectedDeviceViewModels;
        ListenerStreamInformation = listenerStreamInformation;
    }
}
