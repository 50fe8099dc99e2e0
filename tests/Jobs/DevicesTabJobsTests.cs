/*
 * Runs the devices tab commands end to end in offline mode on virtual devices loaded from entity
 * model files. The commands covered are rename, identify, configuration and clock source
 * selection, clock domain leadership, global sampling rate, firmware upgrade with progress and
 * abort, reset, and adding and removing virtual devices. Each test starts its own chain, issues a
 * command, and waits until the device read back from the devices service shows the effect, since
 * changes come back through observers. The collection attribute keeps these tests from running in
 * parallel with the others in that collection.
 */
using Communication.Interfaces.Controller;
using Model;
using Model.Controller;
using Model.SamplingRate;
using Tests.ControllerGrpc;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// The Devices tab's commands from the model's device and services down to the AVDECC
/// stand-in, each change coming back through the observers, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DevicesTabJobsTests
{
    /// <summary>
    /// Minimal storage for the sampling rate service, holding the cached rate in memory.
    /// </summary>
    private sealed class SamplingRateStorage : ISamplingRateStorageService
    {
        public Freq SamplingRateCachedValue { get; set; }
    }

    [Fact]
    public async Task J10_Rename_TheNewNameComesBack()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();

        await device.ChangeName("Left fill");

        // The condition reads the device again from the devices service, where the new name
        // arrives.
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Name == "Left fill");
    }

    [Fact]
    public async Task J11_Identify_TheDeviceIdentifiesThenStops()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();

        await device.Identify();

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.IsIdentifying);
        // Identification stops by itself, so the test waits first for it to begin and then for it
        // to end, with 15 passed for the second wait.
        await ProgramChain.Until(() => !chain.Devices.GetDevice(device.EntityId)!.IsIdentifying, 15);
    }

    [Fact]
    public async Task J12_SelectConfiguration_TheOtherConfigurationBecomesCurrent()
    {
        using var chain = await ProgramChain.StartOffline();
        // The shipped models have one configuration: this one gets a second, a copy of the first.
        var model = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(ProgramChain.EntityModel("VirtualAmplifier4.json")))!;
        // The copy is keyed "1", so the model holds configurations 0 and 1 with the same content.
        model["configurationTrees"]!["1"] = model["configurationTrees"]!["0"]!.DeepClone();
        // The edited model is written to a temporary file because the loader takes a file path.
        var file = Path.GetTempFileName();
        File.WriteAllText(file, model.ToJsonString());
        // Added on its second configuration, as the entity-model picker offers.
        await chain.Devices.LoadVirtualEntityModel(file, "Amp", configurationIndex: 1);
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 1);
        var device = chain.Devices.GetDevices().Single();
        // The device must come up on configuration 1. Selecting the other one must then make index
        // 0 the selected configuration.
        Assert.Equal(1u, device.Configurations.Values.Single(configuration => configuration.IsSelected).Index);

        await device.SelectConfiguration(device.Configurations.Values.Single(configuration => !configuration.IsSelected));

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Configurations.Values.Single(configuration => configuration.IsSelected).Index == 0);
        // The change ends (the window is no longer read-only) and the device keeps its clock domain.
        await ProgramChain.Until(() => !((IPendingOperationService)chain.PendingOperations).IsProcessing
                                       && chain.Devices.GetDevice(device.EntityId)!.ClockDomainState.LeaderState != ClockDomainLeaderState.Unknown);
    }

    [Fact]
    public async Task J13_ClockSource_TheSelectedSourceComesBack()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        // Picks the one source that is not selected; Single requires the model to offer exactly
        // one such source.
        var streamSource = device.DefaultClockDomain.ClockSources.Single(source => !source.IsSelected);

        await device.SelectClockSource(streamSource);

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.DefaultClockDomain.ClockSources
            .Single(source => source.IsSelected).Index == streamSource.Index);
    }

    [Fact]
    public async Task J13_ClockDomainLeader_TheOthersFollowTheLeader()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);

        // Leadership at 48 kHz on the first device must appear on the second device, whose clock
        // domain master becomes the first device's entity id.
        await devices[0].SelectAsClockDomainLeader(Freq.Freq48K);

        await ProgramChain.Until(() => chain.Devices.GetDevice(devices[1].EntityId)!.DefaultClockDomain.MasterClockDomain == devices[0].EntityId);
    }

    [Fact]
    public async Task J14_GlobalSamplingRate_EveryDeviceTakesIt()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var samplingRate = new SamplingRateService(new SamplingRateStorage(), chain.Controller, chain.StreamInfo, chain.StreamConnections);
        // Picks the rate the first device is not on, 96 kHz if it is at 48 kHz and 48 kHz
        // otherwise, so the change can be seen.
        var rate = devices[0].AudioUnits[0].CurrentSamplingRate == Freq.Freq48K ? Freq.Freq96K : Freq.Freq48K;

        await samplingRate.SetGeneralSamplingRate(rate, devices);

        await ProgramChain.Until(() => devices.All(d => chain.Devices.GetDevice(d.EntityId)!.AudioUnits[0].CurrentSamplingRate == rate));
    }

    [Fact]
    public async Task J15_FirmwareUpgrade_ReportsProgressToItsEnd()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        var steps = new List<FirmwareUpdateProgressData>();

        // A virtual device's upgrade is simulated (30 s) and fails while storing one run in three.
        var error = await Record.ExceptionAsync(() => device.FirmwareUpgrade(new byte[100_000], new SynchronousProgress(steps.Add)));

        // While uploading, progress must pass through a percentage strictly between 0 and 100 and
        // must also reach 100.
        Assert.Contains(steps, step => step.State == FirmwareUpdateProgressState.Uploading && step.Progress > 0 && step.Progress < 100);
        Assert.Contains(steps, step => step.State == FirmwareUpdateProgressState.Uploading && step.Progress == 100);
        // A run that succeeds ends on Complete; one that throws ends on StoreError.
        if (error is null)
            Assert.Equal(FirmwareUpdateProgressState.Complete, steps.Last().State);
        else
            Assert.Equal(FirmwareUpdateProgressState.StoreError, steps.Last().State);
    }

    [Fact]
    public async Task J15_FirmwareUpgrade_AbortStopsIt()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        using var abort = new CancellationTokenSource();
        var steps = new List<FirmwareUpdateProgressData>();

        // The progress callback cancels the token on the first Uploading report, so the abort
        // happens during the upload.
        var upgrade = device.FirmwareUpgrade(new byte[10_000_000], new SynchronousProgress(step =>
        {
            steps.Add(step);
            if (step.State == FirmwareUpdateProgressState.Uploading)
                abort.Cancel();
        }), abort.Token);

        // Any exception type is accepted. What matters is that the upgrade fails and never reports
        // Complete.
        await Assert.ThrowsAnyAsync<Exception>(() => upgrade);
        Assert.DoesNotContain(steps, step => step.State == FirmwareUpdateProgressState.Complete);
    }

    [Fact]
    public async Task J16_ResetWithTheName_ClearsTheName()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        await device.ChangeName("Renamed");
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Name == "Renamed");

        // Passing true asks for the name to be reset as well, after which the name reads back
        // empty.
        await chain.Controller.ResetEntityState([device.EntityId], true);

        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Name == string.Empty);
    }

    [Fact]
    public async Task J17_J18_AddThenRemoveVirtualDevices()
    {
        using var chain = await ProgramChain.StartOffline();

        var devices = await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 3);

        Assert.Equal(3, devices.Count);
        Assert.All(devices, d => Assert.True(d.IsVirtual));
        // Unloads the first two of the three devices; the one left must be the third.
        await chain.Devices.UnloadVirtualEntities(devices.Take(2).Select(d => d.EntityId), true);
        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 1);
        Assert.Equal(devices[2].EntityId, chain.Devices.GetDevices().Single().EntityId);
    }

    /// <summary>
    /// Calls the callback inline on Report. Progress&lt;T&gt; instead posts to a synchronization
    /// context or the thread pool. Calling inline means steps are recorded in order, and cancelling
    /// in the callback takes effect at once.
    /// </summary>
    private sealed class SynchronousProgress(Action<FirmwareUpdateProgressData> report) : IProgress<FirmwareUpdateProgressData>
    {
        public void Report(FirmwareUpdateProgressData value) => report(value);
    }
}
