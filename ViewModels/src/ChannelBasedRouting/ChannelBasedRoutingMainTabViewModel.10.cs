/*
 * Handles arriving at the channel-based routing tab and pasting device connections. NavigatedTo
 * turns its argument into a device sequence, initializes those devices concurrently, shows a
 * dialog for lock or communication failures, then reports an identify event. Pasting wraps
 * PasteConnectionsAsync and reports analytics only when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Analytics;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject,
    IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    public async Task NavigatedTo(object? arg)
    {
        // A collection, a single device, or anything else including null; the last case gives no
        // devices, so analytics is still reported.
        IEnumerable<ObservableDevice> sources = arg switch
        {
            IEnumerable<ObservableDevice> devices => devices,
            ObservableDevice source => [source],
            _ => Array.Empty<ObservableDevice>()
        };

        var tasks1 = sources.Select(async source => await source.InitAsync(false));

        try
        {
            // Awaiting WhenAll rethrows one exception, so only one dialog appears even if several
            // devices fail; other exception types propagate and skip the report.
            await Task.WhenAll(tasks1);
        }
        catch (EntityLockedException)
        {
            await _torvimexDialogService.ShowDialog(builder => builder.CreateEntityLockedDialog(), null);
        }
        catch (CommunicationException ex)
        {
            await _torvimexDialogService.ShowDialog(builder => builder.CreateExceptionDialog(ex), null);
        }

        _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.ChannelBasedRouting, 1);
    }

    private async Task PasteDeviceConnectionsAsync()
    {
        try
        {
            await PasteConnectionsAsync();
            // Reached only after a successful paste, counting the currently selected listeners.
            _analyticsService.ReportPasteDeviceConnections(ApplicationPlaceAnalytics.ChannelBasedRouting,
                SelectedListeners.Count);
        }
        catch (CommunicationException ex)
        {
            await _torvimexDialogService.ShowDialog(builder => builder.CreateExceptionDialog(ex), null);
        }
    }
}
