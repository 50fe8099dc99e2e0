/*
 * Handles two listener routing-matrix actions: binding an output stream to the selected listener
 * devices, and renaming an input cluster. Each reports a CommunicationException in an
 * operation-failed dialog, and any other exception propagates to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using Newtonsoft.Json;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    public async Task BindAllStreamsFromListenersExcept(ObservableOutputStream outputStream)
    {
        // Does nothing when no selection exists.
        if (SelectedDevices is not { } selectedDevices)
            return;

        try
        {
            // Expand state is coerced for every selected device before the bind request is sent.
            foreach (var id in selectedDevices)
                _matrixStateContainer.CoerceStreamsExpandState(id, ConnectedStreamInputs);

            // The stream index is narrowed to ushort for the controller call.
            await _controllerService.BindFirstCommonStreamOfListeners(selectedDevices.Select(device => device.EntityId).ToList(),
                outputStream.ParentDevice.EntityId, (ushort)outputStream.Index);
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(ex).Build());
        }
    }

    [RelayCommand]
    private async Task ChangeClusterName(object? args)
    {
        // Arguments of any other type are ignored.
        if (args is not NameChangedCommandArgs eventCommandArgs)
            return;

        if (eventCommandArgs.Sender is not ObservableAudioInputClusterItem item)
            return;

        try
        {
            // Analytics is reported before the rename, so a rename that fails is still counted.
            _analyticsService.ReportInputClusterNameChanged(item.DevicesCount, ApplicationPlaceAnalytics.RoutingTabListeners);

            // A null name is sent as an empty string.
            await item.ChangeName(eventCommandArgs.Name ?? string.Empty);
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(ex).Build());
        }
    }
}
