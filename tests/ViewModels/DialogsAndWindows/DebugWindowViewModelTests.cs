using Model.FeatureFlags;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// J40 through the debug window's view model, over the whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DebugWindowViewModelTests
{
    [Fact]
    public async Task J40_DebugWindow_LoadsAFileAsVirtualDevicesAndSendsAFeatureFlag()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 2);
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        await chain.Devices.UnloadAllVirtualEntities();
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 0);
        var picker = Fake<IFilePickerDialogService>.Create();
        picker.Returns = (method, _) => method.Name == nameof(IFilePickerDialogService.ShowOpenDialog) ? Task.FromResult<Uri?>(new Uri(file)) : null;
        var flags = new FeatureFlagsService(chain.Adapters.FeatureFlagsAdapter);
        flags.Start();
        var viewModel = new DebugWindowViewModel(chain.Devices, picker.Object, Fake<IDispatcherService>.Create().Object,
            Fake<INavigliDialogService>.Create().Object, chain.MessageCenter, Fake<IAppSettingsService>.Create().Object,
            chain.PendingOperations, null!, flags);

        await viewModel.LoadVirtualEntitiesCommand.ExecuteAsync(null);
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count(device => device.Name.StartsWith("Mic")) == 2);

        viewModel.IsSignalingFeatureEnabled = !(flags.FlagsState.IsSignalingFeatureEnabled ?? false);
        await viewModel.FeatureFlagCheckedChangedCommand.ExecuteAsync(null);
        await ProgramChain.Until(() => flags.FlagsState.IsSignalingFeatureEnabled == viewModel.IsSignalingFeatureEnabled);
        flags.Stop();
    }
}
