/*
 * Joins the listeners and talkers routing matrices under one navigation-aware section. That
 * section holds the shared selection: one talker, a list of listeners, a selection group, and
 * whether talkers are shown.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing
{
    public interface IRoutingMatrixSectionViewModel : Navigation.INavigationAware
    {
        IListenersRoutingMatrixViewModel ListenersMatrix { get; }
        ITalkersRoutingMatrixViewModel TalkersMatrix { get; }

        ObservableDevice? SelectedTalker { get; set; }
        IList<ObservableDevice> SelectedListeners { get; set; }
        IDeviceSelectionGroup? SelectedSelectionGroup { get; set; }
        bool ShowTalkers { get; set; }
    }
}
