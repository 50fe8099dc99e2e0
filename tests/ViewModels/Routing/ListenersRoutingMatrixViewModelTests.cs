/*
 * Wires a real ControllerService over a fake controller adapter, and the view model over fakes
 * whose only answers are empty collections, so it builds with no devices or connections. Each test
 * sets SelectedDevices, runs BindCommand with a talker output stream and reads back the
 * BindFirstCommonStreamOfListeners calls the adapter recorded. A failing adapter call is expected
 * to surface as a single dialog.
 */
using Communication.Exceptions;
using Communication.Interfaces.Controller;
using Model.Analytics;
using Model.Controller;
using Model.DynamicMappings;
using Model.SystemId;
using Tests.Model;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Routing;

/// <summary>
/// The routing tab's listeners matrix: the chosen talker stream is bound to every selected
/// listener through the model's controller service, down to the controller adapter.
/// </summary>
public class ListenersRoutingMatrixViewModelTests
{
    private readonly Fake<IControllerAdapter> _adapter = Fake<IControllerAdapter>.Create();
    private readonly Fake<INavigliDialogService> _dialogs = Fake<INavigliDialogService>.Create();
    private readonly ListenersRoutingMatrixViewModel _viewModel;

    public ListenersRoutingMatrixViewModelTests()
    {
        var controller = new global::Model.Controller.ControllerService(_adapter.Object, Fake<IAnalyticsService>.Create().Object, Fake<IDevicesServiceProvider>.Create().Object);
        var connections = Fake<IRedundantConnectionsService>.Create();
        // Property getters are matched by their accessor names; both return empty arrays and
        // everything else returns null.
        connections.Returns = (method, _) => method.Name switch
        {
            "get_Connections" => Array.Empty<ConnectionData>(),
            "get_Talkers" => Array.Empty<ObservableDevice>(),
            _ => null
        };
        _viewModel = new ListenersRoutingMatrixViewModel(controller, connections.Object, Fake<IConnectionsStatusViewModelFactory>.Create().Object,
            Mappings(), Fake<IDeviceSystemService>.Create().Object, Fake<ILocalizationService>.Create().Object,
            _dialogs.Object, Fake<IAnalyticsService>.Create().Object, Fake<INavigationService>.Create().Object,
            Fake<IDispatcherService>.Create().Object, Fake<IMainAppStateService>.Create().Object, Fake<IAppSettingsService>.Create().Object,
            Fake<global::Model.AudioClusters.IAudioClustersService>.Create().Object);
    }

    private static IDynamicMappingsService Mappings()
    {
        var mappings = Fake<IDynamicMappingsService>.Create();
        // Only the input mappings getter answers, with an empty dictionary.
        mappings.Returns = (method, _) => method.Name == "get_InputMappings" ? new Dictionary<EntityId, HashSet<ChannelMapping>>() : null;
        return mappings.Object;
    }

    /// <summary>
    /// Wraps an online device with the given number of outputs; a talker needs two outputs to
    /// expose an OutputStreams[1].
    /// </summary>
    private static ObservableDevice Device(ulong id, int outputs = 1) => new(Entities.Device(Entities.Online(id, outputs: outputs)));

    [Fact]
    public async Task BindConnectsTheTalkerStreamToEverySelectedListener()
    {
        var talker = Device(0x20, outputs: 2);
        _viewModel.SelectedDevices = [Device(0x10), Device(0x11)];

        // The second output stream, so the bound stream index must be 1.
        await _viewModel.BindCommand.ExecuteAsync(talker.OutputStreams[1]);

        // Exactly one adapter call. Its arguments are the listener ids in selection order (0x10,
        // 0x11), then the talker id 0x20, then stream index 1 as a ushort.
        var call = Assert.Single(_adapter.CallsTo(nameof(IControllerAdapter.BindFirstCommonStreamOfListeners)));
        Assert.Equal(new ulong[] { 0x10, 0x11 }, ((IEnumerable<ulong>)call[0]!).ToArray());
        Assert.Equal(0x20ul, call[1]);
        Assert.Equal((ushort)1, call[2]);
    }

    [Fact]
    public async Task BindWithoutSelectedListenersOrFailingControllerSendsNothingOrShowsTheError()
    {
        var talker = Device(0x21);
        // With no selection the bind must not reach the adapter at all.
        _viewModel.SelectedDevices = null!;
        await _viewModel.BindCommand.ExecuteAsync(talker.OutputStreams[0]);
        Assert.Empty(_adapter.CallsTo(nameof(IControllerAdapter.BindFirstCommonStreamOfListeners)));

        // From here the adapter's bind returns a faulted task carrying a CommunicationException.
        _adapter.Returns = (method, _) => method.Name == nameof(IControllerAdapter.BindFirstCommonStreamOfListeners)
            ? Task.FromException(new CommunicationException("unreachable", new Exception()))
            : null;
        _viewModel.SelectedDevices = [Device(0x12)];
        await _viewModel.BindCommand.ExecuteAsync(talker.OutputStreams[0]);
        // The failure shows as exactly one dialog, and ExecuteAsync completes without throwing.
        Assert.Single(_dialogs.CallsTo(nameof(INavigliDialogService.ShowDialog)));
    }
}
