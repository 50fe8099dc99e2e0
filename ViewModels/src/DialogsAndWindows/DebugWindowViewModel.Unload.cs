/*
 * Unloads virtual devices through the devices service, either every device in Devices or the
 * single device passed as a command argument, with false as the second argument in both cases.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Settings;

namespace ViewModels.DialogsAndWindows {
    public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel {
        private async void UnloadAllVirtualDevices() {
            await _devicesService.UnloadVirtualEntities(Devices.Select(d => d.CoreDevice.EntityId), false);
        }

        private async Task UnloadVirtualDevice(object arg) {
            // An argument that is not an ObservableDevice, null included, is ignored, and the task
            // completes without calling the service.
            if (arg is ObservableDevice observableDevice)
                await _devicesService.UnloadVirtualEntities(new[] {observableDevice.CoreDevice.EntityId}, false);
        }
    }
}
