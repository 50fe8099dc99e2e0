using Communication.Exceptions;
using Communication.Interfaces.MessageCenter;
using Model.FeatureFlags;
using Tests.ControllerGrpc;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// The Debug window's commands through the model services down to the controller service.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DebugJobsTests
{
    /// <summary>
    /// Online with no interface chosen the controller refuses a file of virtual devices; the refusal
    /// reaches the caller as the communication error that the Debug window shows.
    /// </summary>
    [Fact]
    public async Task J40_LoadVirtualDevicesOnlineWithoutAnInterface_FailsAsACommunicationError()
    {
        using var chain = await ProgramChain.StartOnline();
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "not a network state");

        await Assert.ThrowsAsync<CommunicationException>(() => chain.Devices.LoadVirtualEntities(file));
    }

    /// <summary>
    /// Devices that are not redundant never had a grandmaster warning, so their discovery and an
    /// Unload of one leave no message that such a warning is resolved.
    /// </summary>
    [Fact]
    public async Task J31_UnloadADevice_NoGrandmasterClearWithoutAWarning()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 3);

        await chain.Devices.UnloadVirtualEntities([devices[0].EntityId], false);

        await ProgramChain.Until(() => chain.MessageCenter.Messages.Any(m => m.Type == NotificationType.EntityOffline));
        await Task.Delay(500);
        Assert.DoesNotContain(chain.MessageCenter.Messages, m => m.Type == NotificationType.RedundancySameGptpGrandleaderCleared);
    }

    [Fact]
    public async Task J40_FeatureFlag_OneSwitchChangesAndTheOthersStayKnown()
    {
        using var chain = await ProgramChain.StartOnline();
        var flags = new FeatureFlagsService(chain.Adapters.FeatureFlagsAdapter);
        flags.Start();
        await ProgramChain.Until(() => flags.FlagsState.IsSystemIdeFeatureEnabled.HasValue);
        bool systemId = flags.FlagsState.IsSystemIdeFeatureEnabled!.Value;

        await flags.UpdateFeatureFlags(new FeatureFlagsState { IsSystemIdeFeatureEnabled = !systemId });

        await ProgramChain.Until(() => flags.FlagsState.IsSystemIdeFeatureEnabled == !systemId);
        Assert.NotNull(flags.FlagsState.IsSignalingFeatureEnabled);
        Assert.NotNull(flags.FlagsState.IsRedundantControllerEnabled);
        flags.Stop();
    }
}
