/*
 * Reacts to a routing expand-state change. Only a ConnectedInputStream argument has any effect.
 * For each entry in that stream's connection data, the stored expand states of the entry's
 * listener are cleared in the matrix state container, always for channel entry 0.
 */
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.AudioClusters;
using Model.Controller;
using NLog;
using System.Collections.Immutable;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    private async Task RoutingExpandStateChangedAsync(object? arg)
    {
        // A null argument or any other type falls through, and nothing is cleared.
        if (arg is ConnectedInputStream

        {
            ConnectionDatas: var mergedInClusters

        }

        )
        {
            // This value never changes inside the loop, so every listener is cleared for entry 0.
            var channelEntry = 0;

            foreach (var item in mergedInClusters)
            {
                _matrixStateContainer.ClearExpandStatesForStream(item.Listener.EntityId, channelEntry);
            }
        }
    }
}
