/*
 * Helpers for the devices tab's multi-selection: a yes/no dialog before applying or restoring a
 * configuration, copying parameter values from MilanSwdpDictionary into one device, a check of
 * whether an address may be acted on, and the mapping from selected indexes to device objects. The
 * helpers read the shared SelectedItems and SelectedIndexes state.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Immutable;

namespace ViewModels.Devices
{
    public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
    {
        private async Task<List<ObservableDevice>?> applyConfigurationAsync(DeviceConfigurationChangedCommandArgs configChanged)
        {
            // Goes on only when every selected device has as many SwdpDictionary entries as the
            // first one. With an empty selection, All returns true without calling First, so the
            // dialog is still shown.
            if (!SelectedItems.All(var => SelectedItems.First().SwdpDictionary.Count == var.SwdpDictionary.Count))
                return new List<ObservableDevice>();

            var configuredDevices = new List<ObservableDevice>();
            await _navigliDialogService
                .ShowDialog(@options =>
                {
                    // The message text follows the command argument, and the same Yes/No buttons
                    // are used for both cases.
                    if (configChanged == DeviceConfigurationChangedCommandArgs.ApplyConfiguration)
                        options.Message = Messages.ApplyConfigurationToDevicesQuestion;
                    else if (configChanged == DeviceConfigurationChangedCommandArgs.RestoreOriginalConfiguration)
                        options.Message = Messages.AreYouSureToRestoreOriginalConfigForDevices;

                    options.OkButtonText = Buttons.Yes;
                    options.CancelButtonText = Buttons.No;
                    return options.Build();
                });
            return configuredDevices;
        }

        private void copyAllParameters(ObservableDevice? selectedItem)
        {
            // Each key of the device's dictionary is also looked up in MilanSwdpDictionary, so
            // both dictionaries are expected to share keys.
            var eachParamIDsToCopy = selectedItem.SwdpDictionary.Keys;
            foreach (var id in eachParamIDsToCopy)
            {
                // Skips parameters disabled on the device, where a null flag counts as enabled,
                // and parameters whose PType differs from the source.
                if ((selectedItem.SwdpDictionary[id].IsConfigParamDisabled ?? false) ||
                    (selectedItem.SwdpDictionary[id].PType !=
                     MilanSwdpDictionary[id].PType))
                {
                    continue;
                }

                selectedItem.SwdpDictionary[id].TextContent =
                    MilanSwdpDictionary[id].TextContent;
                // The validity flag is copied with the text, so the target takes on the source's
                // validation state.
                selectedItem.SwdpDictionary[id].IsTextContentValid =
                    MilanSwdpDictionary[id].IsTextContentValid;
            }
        }

        private bool isValidDevice(uint deviceAddress)
        {
            // True only when every selected device has this address, none is downloading, no
            // connected device uses the address, and BlinkViewModel reports no selected device
            // blinking.
            return SelectedItems.All(var => deviceAddress == var.Address) &&
                   SelectedItems.All(var => !var.IsDownloading) &&
                   !_connectedDevices.Any(c => c.Address == deviceAddress) &&
                   !BlinkViewModel.AreDevicesBlinking(SelectedItems);
        }

        public List<ObservableDevice> GetSelectedItems()
        {
            // Keeps devices whose list position is below 50 and appears in SelectedIndexes. For
            // example, SelectedIndexes {2, 60} yields only the device at position 2.
            return _devicesTabObservableDevices.Where(d => _devicesTabObservableDevices.IndexOf(d) is >= 0 and < 50 &&
                SelectedIndexes.Contains(_devicesTabObservableDevices.IndexOf(d))).Cast<ObservableDevice>().ToList();
        }
    }
}
