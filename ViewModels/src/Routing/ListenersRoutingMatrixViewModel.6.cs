/*
 * Sets one output stream on each selected device through the mappings service, one device at a
 * time, and shows a dialog for each communication failure.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Communication.Exceptions;
using ViewModels.CommonObservables;
using ViewModels.Navigation;

#nullable enable

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject,
    IListenersRoutingMatrixViewModel, INavigationAware
{
    public async Task SetOutputStreamsAsync(ObservableOutputStream outputStream)
    {
        // create a list of the entity ids of the selected devices
        var entityIdList = SelectedDevices.Select(d => d.EntityId).ToList();

        // The loop runs over a list of ids copied before any await, not over the live selection.
        foreach (var entityId in entityIdList)
        {
            try
            {
                await _mappingsService.SetOutputStreamAsync(entityId, outputStream);
            }
            catch (CommunicationException ex)
            {
                // After this dialog the loop moves on to the next device; any other exception type
                // ends the loop.
                await _dialogService.ShowDialogAsync(builder =>
                    builder.UseOperationFailedDialogTemplate(ex, false).Build());
            }
        }
    }
}
