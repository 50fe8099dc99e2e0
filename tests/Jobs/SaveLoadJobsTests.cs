/*
 * Save and load go through real files: a helper builds two renamed, connected virtual stage boxes,
 * waits for those changes to arrive in the model, and exports them to a temporary file. Later
 * tests read that file back in several ways: reading it without loading, loading it in place of
 * the virtual devices, applying it through the offline load dialog's view model, or matching it
 * onto other devices. Each path ends by waiting for the model to show the file's names, connection
 * and settings. Two tests look at the side paths: a plain text file refused by the load dialog
 * service, and the support bundle's network dump and event log.
 */
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Model.StreamConnections;
using TelbeVo.Services.Dialogs;
using Tests.ControllerGrpc;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// Save and load through the model services, the adapters, the gRPC service, the controller
/// and the AVDECC stand-in, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class SaveLoadJobsTests
{
    /// <summary>
    /// Two renamed devices, the second listening to the first, saved to a file.
    /// </summary>
    private static async Task<string> SaveTwoConnectedDevices(ProgramChain chain)
    {
        // Two devices from the same description, so stream 0 of each exists for the connection
        // below.
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        await devices[0].ChangeName("Front of house");
        await devices[1].ChangeName("Monitor");
        var connection = new StreamConnectionId(new ListenerStreamId(devices[1].EntityId, 0), new TalkerStreamId(devices[0].EntityId, 0));
        await chain.Controller.BindStreams([connection]);
        // The export must wait until the rename and the connection have reached the model, or the
        // file could hold the state from before them.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Monitor")
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.Id == connection && c.IsConnected));
        // GetTempFileName creates an empty file with a unique name, which the export then fills.
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        return file;
    }

    [Fact]
    public async Task J6_Save_WritesTheRenamedDevicesToTheFile()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
        // Waiting for unsaved changes first means the final false assertion shows that
        // NotifySaveChanges cleared the flag, not that it was never set.
        await ProgramChain.Until(() => chain.ChangeTracking.HasUnsavedChanges);

        var file = await SaveTwoConnectedDevices(chain);
        // Saved once no command is pending, so no late pending report marks the state changed again.
        await ProgramChain.Until(() => !((IPendingOperationService)chain.PendingOperations).IsProcessing);
        // Marks the model as saved; nothing between this call and the assertion at the end changes
        // the state again.
        chain.ChangeTracking.NotifySaveChanges();

        Assert.Contains("Front of house", File.ReadAllText(file));
        Assert.False(chain.ChangeTracking.HasUnsavedChanges);
    }

    [Fact]
    public async Task J8_LoadOffline_BringsBackTheSavedDevicesNamesConnectionsStreamsClustersAndRate()
    {
        string file;
        // The first chain is disposed at the end of this block, before the second starts; the file
        // stays on disk for the second chain to load.
        using (var first = await ProgramChain.StartOffline())
        {
            file = await SaveTwoConnectedDevices(first);
            var saved = first.Devices.GetDevices().Single(d => d.Name == "Front of house");
            await saved.InputAudioStreams.First().ChangeName("From desk");
            await saved.OutputAudioStreams.First().ChangeName("To desk");
            await first.AudioClusters.SetInputAudioClusterName([saved.EntityId], (ushort)saved.InputClusters.Values.First().Index, "Kick");
            await first.Controller.SetSamplingRate(Freq.Freq96K, [saved.EntityId]);
            // The pattern `is { } d` guards against the device missing from the list; all three
            // changes must be visible before the second export.
            await ProgramChain.Until(() => first.Devices.GetDevice(saved.EntityId) is { } d && d.InputClusters.Values.First().Name == "Kick"
                                           && d.OutputAudioStreams.First().Name == "To desk" && d.AudioUnits[0].CurrentSamplingRate.Frequency == 96000);
            // Exports again into the same file, overwriting the helper's export so the file also
            // holds the stream names, the cluster name and the 96 kHz rate.
            await first.Controller.ExportNetworkState(file, false);
        }
        using var chain = await ProgramChain.StartOffline();

        // Reads the file's devices before any load, and the virtual devices are unloaded before it
        // is loaded, so only the file's devices can be listed afterwards.
        var preview = await chain.Controller.PreloadNetworkState(file);
        await chain.Devices.UnloadAllVirtualEntities();
        await chain.Devices.LoadVirtualEntities(file);

        // Order sorts the names so the comparison does not depend on the order of the file.
        Assert.Equal(["Front of house", "Monitor"], preview.Select(d => d.Name).Order());
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 2
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        var talker = chain.Devices.GetDevices().Single(d => d.Name == "Front of house");
        var listener = chain.Devices.GetDevices().Single(d => d.Name == "Monitor");
        var connection = chain.StreamConnections.GetAvailableConnections().Single(c => c.IsConnected);
        Assert.Equal((talker.EntityId, listener.EntityId), (connection.TalkerEntityId, connection.ListenerEntityId));
        // The cluster name gets its own wait instead of an assertion; the stream names and the
        // rate are asserted straight away once it has arrived.
        await ProgramChain.Until(() => talker.InputClusters.Values.First().Name == "Kick");
        Assert.Equal("From desk", talker.InputAudioStreams.First().Name);
        Assert.Equal("To desk", talker.OutputAudioStreams.First().Name);
        Assert.Equal(96000u, talker.AudioUnits[0].CurrentSamplingRate.Frequency);
    }

    /// <summary>
    /// Loading the file again, as the load-offline dialog's Apply does, over its own devices after
    /// one was renamed and disconnected gives back the file's names and connection.
    /// </summary>
    [Fact]
    public async Task J8_LoadOffline_AgainOverChangedDevices_GivesBackTheNamesAndConnectionsOfTheFile()
    {
        string file;
        using (var first = await ProgramChain.StartOffline())
            file = await SaveTwoConnectedDevices(first);
        using var chain = await ProgramChain.StartOffline();
        // Each call builds a new view model with a fake dialog and fake settings over the same
        // devices service, then runs its Apply command as the dialog would.
        Task Load() => new LoadOfflineNetworkStateViewModel(Fake<ILoadOfflineNetworkStateDialogService>.Create().Object, chain.Devices,
            new LogAnalyticsService(), Fake<IAppSettingsService>.Create().Object, file).ApplyCommand.ExecuteAsync(null);
        // Turns a file's devices into sorted lines of the form "name <- talker ids", so two files
        // compare by names and bound talkers alone.
        async Task<string[]> NamesAndTalkers(string path) => (await chain.Controller.PreloadNetworkState(path))
            .Select(d => $"{d.Name} <- {string.Join(",", d.BoundTalkersId)}").Order().ToArray();
        await Load();
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Monitor")
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        var listener = chain.Devices.GetDevices().Single(d => d.Name == "Monitor");
        // Rename and disconnect give the second load something to undo; the wait below makes sure
        // both changes have arrived first.
        await listener.ChangeName("Renamed");
        await chain.Controller.UnbindStreams([new ListenerStreamId(listener.EntityId, 0)]);
        await ProgramChain.Until(() => listener.Name == "Renamed" && !chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));

        // Loads the same file again over devices that now differ from it.
        await Load();

        var export = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(export, false);
        // Exporting the state right after the second load and comparing it with the original file
        // shows that the file's names and bound talkers were restored.
        Assert.Equal(await NamesAndTalkers(file), await NamesAndTalkers(export));
        await ProgramChain.Until(() => chain.Devices.GetDevices().Select(d => d.Name).Order().SequenceEqual(["Front of house", "Monitor"])
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
    }

    /// <summary>
    /// A text file is refused with the invalid-file dialog; the load dialog does not open, so the
    /// present virtual devices stay.
    /// </summary>
    [Fact]
    public async Task J8_LoadOffline_OfATextFile_IsRefusedWithTheInvalidFileDialog()
    {
        using var chain = await ProgramChain.StartOffline();
        var present = await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1);
        var file = Path.GetTempFileName();
        // Plain text with no network state in it.
        File.WriteAllText(file, "not a network state");
        var wrongFileDialog = Fake<INavigliDialogService>.Create();
        // A real dialog service with a fake invalid-file dialog, so the call to that dialog can be
        // counted.
        var service = new LoadOfflineNetworkStateDialogService(chain.Devices, chain.Controller, new LogAnalyticsService(),
            Fake<IAppSettingsService>.Create().Object, wrongFileDialog.Object);

        await service.ShowDialog(new Uri(file));

        // Exactly one call to the invalid-file dialog's ShowDialog was recorded.
        Assert.Single(wrongFileDialog.CallsTo(nameof(INavigliDialogService.ShowDialog)));
        // The only device listed is still the microphone added before the load attempt.
        Assert.Equal(present[0].EntityId, Assert.Single(chain.Devices.GetDevices()).EntityId);
    }

    [Fact]
    public async Task J7_Import_AppliesTheSavedNamesAndConnectionsToTheMatchedDevices()
    {
        using var chain = await ProgramChain.StartOffline();
        // The file is saved from this chain, then its devices are unloaded and two new stage boxes
        // named "Other" take their place.
        var file = await SaveTwoConnectedDevices(chain);
        var saved = await chain.Controller.PreloadNetworkState(file);
        await chain.Devices.UnloadAllVirtualEntities();
        var present = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Other", 2);

        // Keys are the present device ids and values are the saved device ids they take settings
        // from: the first present box becomes the talker and the second the listener.
        var matches = new Dictionary<EntityId, EntityId>
        {
            [present[0].EntityId] = new(saved.Single(d => d.Name == "Front of house").Id),
            [present[1].EntityId] = new(saved.Single(d => d.Name == "Monitor").Id),
        };
        // The file is passed as raw bytes together with the matches, not as a path.
        await chain.Controller.SubmitLoadNetworkState(File.ReadAllBytes(file), matches);

        // Each device's update comes back on its own.
        await ProgramChain.Until(() => chain.Devices.GetDevice(present[0].EntityId)?.Name == "Front of house"
                                       && chain.Devices.GetDevice(present[1].EntityId)?.Name == "Monitor"
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        var connection = chain.StreamConnections.GetAvailableConnections().Single(c => c.IsConnected);
        // The connection must run from the first present device to the second, as the matches
        // require.
        Assert.Equal((present[0].EntityId, present[1].EntityId), (connection.TalkerEntityId, connection.ListenerEntityId));
    }

    [Fact]
    public async Task J9_SupportBundle_TheEventLogAndTheNetworkDumpHoldTheDevice()
    {
        using var chain = await ProgramChain.StartOffline();
        // A concurrent bag, because the handler adds to it while Until reads it and the two need
        // not run on one thread.
        var told = new System.Collections.Concurrent.ConcurrentBag<EntityId?>();
        chain.MessageCenter.MessageReceived += (_, e) => told.Add(e.Message.EntityId);
        var device = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        // Waits until the message center has reported the new device, so the event log saved below
        // has a line for it.
        await ProgramChain.Until(() => told.Contains(device.EntityId));
        var folder = Directory.CreateTempSubdirectory().FullName;

        // The export flag is true here, unlike the save tests, for the dump file of the support
        // bundle.
        await chain.Controller.ExportNetworkState(Path.Combine(folder, "NetworkDump.mmns"), true);
        await chain.MessageCenter.SaveMessages(new Uri(Path.Combine(folder, "EventLog.csv")));

        Assert.Contains(device.Name, File.ReadAllText(Path.Combine(folder, "NetworkDump.mmns")));
        var eventLog = File.ReadAllLines(Path.Combine(folder, "EventLog.csv"));
        // Skip(1) leaves out the first line of the CSV, so the match must come from a later line.
        Assert.Contains(eventLog.Skip(1), line => line.Contains(device.EntityId.ToString()!));
    }
}
