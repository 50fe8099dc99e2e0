/*
 * Handles two device-tab actions: renaming a device and adding an access machine, showing
 * communication failures as error dialogs through the shared dialog manager.
 */
using System.Threading.Tasks;
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel
    : ObservableObject,
        IDevicesMainTabViewModel,
        IAppTab
{
    public async Task SaveName(NameChangedCommandArgs args)
    {
        // No command is sent unless the context is a device and the new name is non-null and
        // differs from the current one, so unchanged edits cost nothing.
        if (
            args.DataContext is not ObservableDevice device
            || args.NewName is null
            || args.NewName.Equals(device.Name)
        )
            return;

        try
        {
            await device.ProcessCommand(new ChangeNameCommand(args.NewName, false));
        }
        catch (EntityLockedException)
        {
            // A locked entity is reported as nothing having run on the remote side.
            await _navigliDialogService.ShowDialog(_ =>
                new ErrorDialogViewModel(CommunicationFailureReason.NothingExecutedOnRemoteSide)
            );
        }
        catch (CommunicationException ex)
        {
            // Other communication failures show the reason carried by the exception.
            await _navigliDialogService.ShowDialog(_ =>
                new ErrorDialogViewModel(ex.FailureReason)
            );
        }
    }

    IAuthenticationWindow _authenticationWindow;

    public async Task AddAccessMachine(object args)
    {
        var devices = await GetDevicesForSelection();
        // With no devices to choose from, the authentication window is never opened.
        if (devices.Count == 0)
            return;

        await _navigliDialogService.ShowDialog(_authenticationWindow);
    }

    INavigliDialogManager _navigliDialogService;
}
