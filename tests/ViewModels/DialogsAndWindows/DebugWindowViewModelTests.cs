/*
 * Exports two virtual microphones to a temporary file, unloads them, and has the debug window load
 * the file back through a fake file picker that answers with that file. It then sets feature flags
 * through the window and a real feature flags service over the chain's adapter, waiting on the
 * service's reported state. The second round switches one flag off, waits for the service's change
 * event, and checks that the window kept its other switch on.
 */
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
/// The debug window through its view model, over the whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DebugWindowViewModelTests
{
    [Fact]
    public async Task J40_DebugWindow_LoadsAFileAsVirtualDevicesAndSendsFeatureFlags()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 2);
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        // Unloading first means the two Mic devices counted later can only come from the loaded
        // file.
        await chain.Devices.UnloadAllVirtualEntities();
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 0);
        var picker = Fake<IFilePickerDialogService>.Create();
        // Only ShowOpenDialog is answered, with the exported file as a URI.
        picker.Returns = (method, _) => method.Name == nameof(IFilePickerDialogService.ShowOpenDialog) ? Task.FromResult<Uri?>(new Uri(file)) : null;
        var flags = new FeatureFlagsService(chain.Adapters.FeatureFlagsAdapter);
        flags.Start();
        var viewModel = new DebugWindowViewModel(chain.Devices, picker.Object, InlineDispatcher.Create(),
            Fake<INavigliDialogService>.Create().Object, chain.MessageCenter, Fake<IAppSettingsService>.Create().Object,
            chain.PendingOperations, null!, flags);

        await viewModel.LoadVirtualEntitiesCommand.ExecuteAsync(null);
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count(device => device.Name.StartsWith("Mic")) == 2);

        viewModel.IsSystemIdFeatureEnabled = true;
        viewModel.IsSignalingFeatureEnabled = true;
        await viewModel.FeatureFlagCheckedChangedCommand.ExecuteAsync(null);
        await ProgramChain.Until(() => flags.FlagsState.IsSignalingFeatureEnabled == true);

        // The controller reports only the flag that changed; the window's other switches stay.
        var reported = new TaskCompletionSource();
        // The handler is added before the change so the report cannot be missed, and TrySetResult
        // lets repeated reports pass without error.
        flags.FeatureFlagsStateChanged += (_, e) =>
        {
            if (e.State.IsSignalingFeatureEnabled == false)
                reported.TrySetResult();
        };
        viewModel.IsSignalingFeatureEnabled = false;
        await viewModel.FeatureFlagCheckedChangedCommand.ExecuteAsync(null);
        // A missing report ends in a timeout after ten seconds instead of hanging the test.
        await reported.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.True(viewModel.IsSystemIdFeatureEnabled);
        Assert.False(viewModel.IsSignalingFeatureEnabled);
        flags.Stop();
    }
}
