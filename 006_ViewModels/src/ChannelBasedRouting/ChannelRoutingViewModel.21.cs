using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.DynamicMappings;
using Model.UserSettings.Settings;
using Model.Controller;
using ViewModels.Controller;
using ViewModels.CommonObservables;
using ViewModels.Communication;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.DialogFactories;
using ViewModels.DialogsAndWindows.DialogViewModels.TalkerAndListener;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.DynamicMappingService;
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
