using Model.Controller;
using Tests.ControllerGrpc;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// Save and load (J6-J9) through the model services, the adapters, the gRPC service, the controller
/// and the AVDECC stand-in, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class SaveLoadJobsTests
{
    [Fact]
    public async Task J6_Save_WritesTheRenamedDevicesToTheFile()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        await devices[0].ChangeName("Front of house");
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Front of house"));
        var file = "/tmp/chain_dump.json";

        await chain.Controller.ExportNetworkState(file, false);

        Assert.Contains("Front of house", File.ReadAllText(file));
    }
}
