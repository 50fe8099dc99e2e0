/*
 * Pastes a previously copied device-connection snapshot onto the listeners selected in the
 * channel-based routing tab, reports the paste to analytics, and shows a warning dialog when
 * communication fails.
 */
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Communication;
using Communication.Exceptions;
using Model.Analytics;
using Newtonsoft.Json;
using NLog;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    #region Copy-Pasting device connections logic

    [RelayCommand]
    async Task PasteDeviceConnections()
    {
        try
        {
            // With no copied snapshot the null check awaits a completed task instead, so nothing
            // is applied but the paste is still reported below.
            await (_copiedDeviceConnectionSnapshot?.ApplyOntoDevices(SelectedListeners.Select(l => l.Id), _controllerService) ?? Task.CompletedTask);
            
            // Reached only after applying finishes without throwing; sends the selected listener
            // count.
            _analyticsService.ReportPasteDeviceConnections(ApplicationPlaceAnalytics.ChannelBaseRouting, SelectedListeners.Count);
        }
        catch (CommunicationException ex)
        {
            // Only communication failures are shown to the user; other exceptions propagate.
            await _navigliDialogService
                .ShowDialog(builder => new CommunicationExceptionWarningViewModelBuilder(builder)
                    { Exception = ex });
        }
    }

    #endregion
}
