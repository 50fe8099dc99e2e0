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
    public async Task OpenRoutingMatrixElementClickedDialog(RoutingMatrixElementClickedCommandArgs args)
    {
        // The dialog is marked open and the args stored before any prompt, so the view can show
        // the clicked cell while the confirmation is pending.
        IsRoutingMatrixElementClickedDialogOpen = true;
        RoutingMatrixElementClickedArgs = args;

        if (args.SelectedMappings.Count == 1
            && MappingsForChannel is [{ IsEndpointMapping: true }])
        {
            // Only prompts when exactly one endpoint mapping exists; answering no closes the
            // dialog again and leaves the mappings untouched.
            if (MappingsForChannel.Count > 0 && await _torvimexDialogService.ShowDialog<IYesNoDialogViewModel>(ViewService.YesNoDialog, postConfig: d => d.WithMessage("The display is currently being controlled by Vintage. If you change this configuration, Vintage will not be able to control the display anymore. Change configuration?")) == false)
            {
                IsRoutingMatrixElementClickedDialogOpen = false;
                return;
            }
            await MappingService.DeleteMappingsForChannel(MappingsForChannel.Select(m => m.EntityId).ToList());
        }
    }

    [RelayCommand]
    public async Task RenameInputStream(object? args)
    {
        // Bound from the view as object; any other argument type or data context is ignored
        // without feedback.
        if (args is not NameChangedCommandArgs nameChanged)
        {
            return;
        }

        if (nameChanged.DataContext is not ConnectedInputStream inputStream)
        {
            return;
        }

        try
        {
            _analyticsService.ReportInputStreamNameChanged(inputStream.ConnectionDatas.Count, ApplicationPlaceAnalytics.RoutingMatrix);

            // All connections are renamed concurrently; if any rename throws a
            // CommunicationException, one error dialog is shown, while renames that already
            // succeeded stay applied.
            await Task.WhenAll(inputStream.ConnectionDatas.Select(connectionData => connectionData.Rename(nameChanged.NewName)));
        }
        catch (CommunicationException)
        {
            await _torvimexDialogService.ShowDialog(builder => builder.ErrorDialog(Language.ChangingRoutingNameFailedMessage), null);
        }
    }

    public async Task UnbindInputStream(ConnectedInputStream inputStream)
    {
        foreach (var connectionData in inputStream.ConnectionDatas)
        {
            var listenerId = connectionData.Listener.EntityId;
            int streamIndex = connectionData.ListenerStream.Index;

            try
            {
                // Each listener is unbound separately, so a failure on one shows its own error
                // dialog and the loop goes on with the remaining connections.
                await _controllerService.UnbindStream(listenerId, (ushort)streamIndex);
            }
            catch (CommunicationException ex)
            {
                await _torvimexDialogService.ShowDialog(builder => builder.ErrorDialog(ex.Message), null);
            }

            // Runs even when the unbind above failed, so expand states are dropped for every
            // listener stream, not only those whose unbind succeeded.
            _matrixStateContainer.ClearExpandStatesForStream(connectionData.Listener.EntityId, streamIndex);
        }
    }
}
