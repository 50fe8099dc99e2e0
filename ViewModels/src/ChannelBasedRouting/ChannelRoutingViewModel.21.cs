using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.DynamicMappings;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using CBRUpdateStateData = (
    bool UpdateTalkers,
    bool UpdateListeners,
    bool UpdateChannels,
    bool UpdateDataState
);

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel
    : ObservableObject,
        IChannelRoutingViewModel,
        INavigationAware,
        IScrollViewerAware<double>
{
}
