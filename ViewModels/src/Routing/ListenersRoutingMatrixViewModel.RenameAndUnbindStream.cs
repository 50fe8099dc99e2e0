/*
 * Renames or unbinds one connected input stream across every listener connection it has. Renaming
 * runs all listener renames at once, while unbinding handles connections one by one, and both show
 * an operation-failed dialog on communication errors.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using Communication.Exceptions;
using Model.Analytics;
using Model.Controller;
using Model.DynamicMappings;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    [RelayCommand]
    public async Task RenameListenerStream(object? args)
    {
        // Arguments of any other type, or a sender that is not a connected input stream, end the
        // command silently.
        if (args is not NameChangedCommandArgs nameChanged)
        {
            return;
        }

        if (nameChanged.Sender is not ConnectedInputStream inputStream)
        {
            return;
        }

        try
        {
            // Analytics is reported before renaming, so it counts attempts even when a rename then
            // fails.
            _analyticsService.ReportInputStreamNameChanged(inputStream.ConnectionDatas.Count, ApplicationPlaceAnalytics.RoutingTabListeners);

            // Awaiting Task.WhenAll rethrows the first faulted rename, and that rename is caught
            // below.
            await Task.WhenAll(inputStream.ConnectionDatas.Select(connectionData => connectionData.ListenerStream.ChangeName(nameChanged.Name)));
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(ex).Build());
        }
    }

    public async Task UnbindInputStream(ConnectedInputStream inputStream)
    {
        foreach (var connectionData in inputStream.ConnectionDatas)
        {
            var listenerId = connectionData.Listener.EntityId;
            int streamIndex = connectionData.ListenerStream.Index;

            // Each connection has its own try block, so one failed unbind still lets the remaining
            // connections be processed.
            try
            {
                await _controllerService.UnbindStream(listenerId, (ushort)streamIndex);
            }
            catch (CommunicationException ex)
            {
                await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(ex).Build());
            }

            // Expand states are cleared even when the unbind failed.
            _matrixStateContainer.ClearExpandStatesForStream(connectionData.Listener.EntityId, streamIndex);
        }
    }
}
