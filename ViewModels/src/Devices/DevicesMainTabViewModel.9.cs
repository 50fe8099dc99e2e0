/*
 * Part of the devices tab view model, covering an audio file pick and two confirmed actions on
 * controllers. The file pick goes through the file picker service and yields a decoded path or
 * null. Delete and reset each build a checkbox dialog, await it, and call the controller service
 * only when the result is exactly true. Entity ids come from the passed device, from
 * SelectedItems, or from both. Only reset passes the checkbox state on to the service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Communication.Exceptions;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using Model.SamplingRate;
using Sentry;

namespace ViewModels.Devices
{
    /// <summary>
    /// A Devices Tab ViewModel
    /// </summary>
    public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
    {
        /// <summary>
        /// Resolves to null when the picker returns no URI, so callers must handle a null path.
        /// </summary>
        private async Task<string> ScanForAudioFileToManufactureAndLoad(string[] fileExtensions)
        {
            string audioFilePath = null;
            var audioFileUri = await _filePickerDialogService.ShowOpenDialog(fileExtensions, null);

            // Only if an AudioFile could be found
            if (audioFileUri != null)
                audioFilePath = Uri.UnescapeDataString(audioFileUri.AbsolutePath);

            return audioFilePath;
        }

        private Task ProcessHeaderAudioFile(string audioFilePathname, uint readSamplingRateInHz, uint readNumOfSamples)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes the given entities
        /// </summary>
        private async Task DeleteControllersIfConfirmed(object args)
        {
            var checkBoxcontent = new TorvimexDialogCheckBoxContent(
                Strings.MsgSureToDeleteController2, Strings.LblCheckBeforeDisablingLanbox);

            var infoDialog = new TorvimexDialogCheckBoxViewModel
            {
                Title = Strings.LblDelete,
                Content = checkBoxcontent,
                IsOkButtonVisible = true,
                IsCancelButtonVisible = true
            };

            infoDialog.SetDialogResultOk();

            // A device argument limits deletion to that single controller; any other argument
            // deletes every item in SelectedItems instead.
            if (args is ObservableDevice controller)
            {
                var result = await infoDialog.ShowDialogAsync();

                // The nullable cast makes a null or false result fall through, so closing or
                // cancelling the dialog deletes nothing.
                if ((bool?)result == true)
                    await _controllerService.Delete(controller.EntityId);
            }
            else
            {
                var result = await infoDialog.ShowDialogAsync();

                if ((bool?)result == true)
                    await Task.WhenAll(
                        _controllerService.Delete(SelectedItems.Select(c => c.EntityId))
                    );
            }
        }



        /// <summary>
        /// Resets the state of the given entity and of the selected ones
        /// </summary>
        private async Task ResetState(object args)
        {
            // Reset only runs for a device argument; any other argument does nothing and shows no
            // dialog.
            if (args is ObservableDevice controller)
            {
                var checkBoxContent = new TorvimexDialogCheckBoxContent(
                    Strings.MsgSetStateMessage, Strings.MsgSetStateDescription);

                // Create and ready the dialog
                var dl = new TorvimexDialogCheckBoxViewModel
                {
                    Title = Strings.MsgSetStateTitle,
                    Content = checkBoxContent,
                    IsCancelButtonVisible = true,
                    IsOkButtonVisible = true
                };

                dl.SetDialogResultOk();

                var result = await dl.ShowDialogAsync();

                // Check if dialog result from clicking ok
                if (result is true)
                {
                    // The passed device is listed first, and the selected items are added after
                    // it.
                    var entityIds = new List<EntityId>() { controller.EntityId };
                    entityIds.AddRange(SelectedItems.Select(i => i.EntityId));

                    // Distinct drops the repeated id when the passed device is also selected. The
                    // checkbox state is read after the dialog closes, so it holds the user's final
                    // choice.
                    await _controllerService.ResetEntityState(entityIds.Distinct(), checkBoxContent.IsChecked);
                }
            }
        }

    }
}
