/*
 * Connects the channel-based routing tab's view model to the teaching tips service, so changes to
 * which tips should be shown reach the tab's OnTipsToShowChanged handler.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.DynamicMappings;
using Model.SystemId;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    /// <summary>
    /// Call this once per instance: each call adds another subscription, so the handler would run
    /// once per registration for every TipsToShowChanged event.
    /// </summary>
    private void RegisterEvents()
    {
        // These events may fire out of the context of the UI thread
        _teachingTipsService.TipsToShowChanged += OnTipsToShowChanged;
    }
}
