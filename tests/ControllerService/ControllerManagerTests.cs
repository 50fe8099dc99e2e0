using ControllerService;
using DrasaZa;
using Xunit;

namespace Tests.ControllerService;

/// <summary>
/// Offline controllers (going offline, loading an offline network state) are kept under the
/// lowest free index, which is also their program id.
/// </summary>
public sealed class ControllerManagerTests : IDisposable
{
    private readonly ControllerManager _manager;

    public ControllerManagerTests()
    {
        var featureFlags = new FeatureFlagsService(false);
        _manager = new ControllerManager(new ControllerServiceConfig(new LaNetworkInterfacesProvider(), new LaAvdeccEntitiesControllerFactory(featureFlags), new SettingsManager()), featureFlags);
    }

    public void Dispose() => _manager.Stop();

    [Fact]
    public void ARemovedOfflineControllerFreesItsIndexForTheNextOne()
    {
        var indexes = Enumerable.Range(0, 3).Select(_ => _manager.CreateOfflineController().GetProgId(0)).ToList();
        _manager.RemoveOfflineController(1);

        var reused = _manager.CreateOfflineController();
        var next = _manager.CreateOfflineController();

        Assert.Equal(new ushort[] { 0, 1, 2 }, indexes);
        Assert.Equal((ushort)1, reused.GetProgId(0));
        Assert.Equal((ushort)3, next.GetProgId(0));
    }
}
