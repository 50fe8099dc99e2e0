using Communication.Exceptions;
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
