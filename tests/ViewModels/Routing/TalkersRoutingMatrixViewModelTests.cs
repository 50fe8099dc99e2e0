/*
 * Wires a real ControllerService over a fake IControllerAdapter, so each exclusive-access request
 * or release made by TalkersRoutingMatrixViewModel is recorded by the fake and can be read back by
 * entity id. Every other dependency is a fake that returns just enough to build the view model.
 * Connections are empty, presentation times are zero, and output mappings exist only for entity
 * 0x30. The first test walks edit mode through cancel, a device switch and apply, checking the
 * release list after each step. The second test clicks one matrix cell twice to link and then
 * unlink a stream channel.
 */
using System.Collections.Immutable;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.SystemId;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Routing;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Routing;

/// <summary>
/// The routing tab's talkers matrix: editing a talker's mappings holds the device's
/// exclusive access, taken when the edit starts and given back when it is cancelled, applied or
/// another device is chosen, through the model's controller service down to the adapter.
/// </summary>
public class TalkersRoutingMatrixViewModelTests
{
    private readonly Fake<IControllerAdapter> _adapter = Fake<IControllerAdapter>.Create();
    private readonly IControllerService _controller;
    private readonly TalkersRoutingMatrixViewModel _viewModel;

    public TalkersRoutingMatrixViewModelTests()
    {
        // A real controller is used so the view model's access calls pass through it and reach the
        // fake adapter, where CallsTo sees them.
        _controller = new global::Model.Controller.ControllerService(_adapter.Object, Fake<IAnalyticsService>.Create().Object, Fake<IDevicesServiceProvider>.Create().Object);
        var connections = Fake<IStreamConnectionsService>.Create();
        connections.Returns = (method, _) => method.Name == nameof(IStreamConnectionsService.GetAvailableConnections) ? Array.Empty<global::Model.StreamConnection>() : null;
        var presentationTimes = Fake<IPresentationTimeService>.Create();
        // Any call returning StreamPresentationTimeState gets a state with presentation time 0,
        // which the control factory needs to build its controls.
        presentationTimes.Returns = (method, _) => method.ReturnType == typeof(StreamPresentationTimeState)
            ? new StreamPresentationTimeState(new global::Model.StreamInfo.PresentationTime(0))
            : null;
        var presentationTimeControls = new PresentationTimeControlViewModelFactory(presentationTimes.Object, Fake<IMainAppStateService>.Create().Object,
            Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object, Fake<IAnalyticsService>.Create().Object);
        var mappings = Fake<IDynamicMappingsService>.Create();
        // get_OutputMappings is the property getter; entity 0x30 maps to an empty set. Any
        // Task-returning call completes at once, which lets the awaited apply below finish.
        mappings.Returns = (method, _) => method.Name == "get_OutputMappings" ? new Dictionary<EntityId, HashSet<ChannelMapping>> { [new EntityId(0x30)] = [] }
            : method.ReturnType == typeof(Task) ? Task.CompletedTask : null;
        _viewModel = new TalkersRoutingMatrixViewModel(Fake<IAudioClustersService>.Create().Object, Fake<IDevicesService>.Create().Object,
            connections.Object, Fake<IMainAppStateService>.Create().Object, Fake<IDispatcherService>.Create().Object,
            Fake<IAnalyticsService>.Create().Object, mappings.Object, Fake<IDeviceSystemService>.Create().Object,
            Fake<INavigliDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object, Fake<INavigationService>.Create().Object,
            presentationTimeControls, Fake<IAppSettingsService>.Create().Object);
    }

    /// <summary>
    /// An online talker with two outputs, bound to the real controller so its access calls go
    /// through it; the test expects two StreamOutputs from it.
    /// </summary>
    private ObservableDevice Talker(ulong id) => new(Entities.Device(Entities.Online(id, outputs: 2), _controller));

    /// <summary>
    /// Reads the first argument of each recorded call, the entity id, so the lists can be compared
    /// in call order.
    /// </summary>
    private IEnumerable<ulong> Calls(string name) => _adapter.CallsTo(name).Select(args => (ulong)args[0]!);

    [Fact]
    public async Task EditHoldsTheTalkersExclusiveAccessUntilCancelledAppliedOrAnotherTalkerIsChosen()
    {
        var first = Talker(0x30);
        var second = Talker(0x31);
        _viewModel.SelectedDevice = first;
        Assert.Equal(2, _viewModel.StreamOutputs.Count);

        // Turning edit on sends exactly one request, for 0x30.
        _viewModel.IsEditChecked = true;
        Assert.Equal(new ulong[] { 0x30 }, Calls(nameof(IControllerAdapter.RequestExclusiveAccess)));

        _viewModel.CancelEditCommand.Execute(null);
        Assert.False(_viewModel.IsEditChecked);
        Assert.Equal(new ulong[] { 0x30 }, Calls(nameof(IControllerAdapter.ReleaseExclusiveAccess)));

        _viewModel.IsEditChecked = true;
        // Choosing another talker while editing turns edit off and releases the first talker's
        // access. No release for 0x31 appears.
        _viewModel.SelectedDevice = second;
        Assert.False(_viewModel.IsEditChecked);
        Assert.Equal(new ulong[] { 0x30, 0x30 }, Calls(nameof(IControllerAdapter.ReleaseExclusiveAccess)));

        _viewModel.SelectedDevice = first;
        _viewModel.IsEditChecked = true;
        // Applying also turns edit off and releases access, making the third release for 0x30.
        await _viewModel.ApplyEditCommand.ExecuteAsync(null);
        Assert.False(_viewModel.IsEditChecked);
        Assert.Equal(new ulong[] { 0x30, 0x30, 0x30 }, Calls(nameof(IControllerAdapter.ReleaseExclusiveAccess)));
    }

    [Fact]
    public void ClickingAMappedCellRemovesTheMappingAndItsLinkOnTheStreamChannel()
    {
        var online = Entities.Online(0x30) with
        {
            OutputClusters = ImmutableDictionary<uint, AudioClusterDto>.Empty.Add(0, new AudioClusterDto("Output 1", 1, 0, 0)),
        };
        // The device has one output cluster, so StreamOutputs[0].StreamChannels[0] and
        // ChannelGroups[0].ChannelItems[0] both exist.
        _viewModel.SelectedDevice = new ObservableDevice(Entities.Device(online, _controller));
        var channel = _viewModel.StreamOutputs[0].StreamChannels[0];
        var mapping = new ChannelMapping(0, 0, 0);

        // The first click on the cell creates the mapping and links the stream channel to the
        // first channel item.
        _viewModel.MatrixClickedCommand.Execute(RoutingMatrixElementClickedCommandArgs.CreateRemap([mapping]));
        Assert.Same(_viewModel.ChannelGroups[0].ChannelItems[0], channel.ChannelItem);

        // A second click on the same mapping removes it and clears the channel's link back to
        // null.
        _viewModel.MatrixClickedCommand.Execute(RoutingMatrixElementClickedCommandArgs.CreateRemap([mapping]));
        Assert.False(_viewModel.OutputChannelMappings.HasMapping(mapping, out _));
        Assert.Null(channel.ChannelItem);
    }
}
