using Model.StreamConnections;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Model.Import;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// Loading a saved state onto the present devices through the import dialog's view model, over the
/// whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ImportDialogViewModelTests
{
    [Fact]
    public async Task J7_ImportDialog_LinesDrawnByTheUserApplyTheSavedNamesAndConnections()
    {
        using var chain = await ProgramChain.StartOffline();
        var saved = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        await saved[0].ChangeName("Front of house");
        await saved[1].ChangeName("Monitor");
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(saved[1].EntityId, 0), new TalkerStreamId(saved[0].EntityId, 0))]);
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Monitor")
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        await chain.Devices.UnloadAllVirtualEntities();
        var present = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Other", 2);
        var dialog = Fake<IImportDialogService>.Create();
        var viewModel = new ImportDialogViewModel(dialog.Object, chain.Devices,
            Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<ISamplingRateService>.Create().Object, new LogAnalyticsService(), chain.Controller,
            Fake<INetworkInterfaceStatusViewModel>.Create().Object);

        await viewModel.SetData(new DeviceImportData(await chain.Controller.PreloadNetworkState(file), file));
        Assert.Equal(["Front of house", "Monitor"], viewModel.OriginItems.Select(d => d.Name).Order());
        Assert.Equal(2, viewModel.TargetItems.Count);
        Assert.Equal(2, viewModel.CurrentMatchesCount);
        // A match with no later change of its target warns of no unbound talkers.
        Assert.All(viewModel.OriginItems, device => Assert.False(device.HasUnboundTalkersIds));

        viewModel.ClearMatchesCommand.Execute(null);
        Assert.False(viewModel.ApplyCommand.CanExecute(null));
        var frontOfHouse = viewModel.OriginItems.Single(d => d.Name == "Front of house");
        var monitor = viewModel.OriginItems.Single(d => d.Name == "Monitor");
        var first = viewModel.TargetItems.Single(d => d.Id.Equals(present[0].EntityId));
        var second = viewModel.TargetItems.Single(d => d.Id.Equals(present[1].EntityId));
        viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
            NavigliMapInputActionType.DragSubmitted, frontOfHouse, second, true, NavigliMapDraggingStrategy.Pressed));
        viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
            NavigliMapInputActionType.DragSubmitted, monitor, first, true, NavigliMapDraggingStrategy.Relaxed));
        await viewModel.ApplyCommand.ExecuteAsync(null);

        await ProgramChain.Until(() => chain.Devices.GetDevice(present[0].EntityId)?.Name == "Monitor"
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        Assert.Equal("Front of house", chain.Devices.GetDevice(present[1].EntityId)!.Name);
        var connection = chain.StreamConnections.GetAvailableConnections().Single(c => c.IsConnected);
        Assert.Equal((present[1].EntityId, present[0].EntityId), (connection.TalkerEntityId, connection.ListenerEntityId));
        Assert.True(viewModel.IsApplied);
        Assert.Single(dialog.CallsTo(nameof(IImportDialogService.CloseDialog)));
    }
}
