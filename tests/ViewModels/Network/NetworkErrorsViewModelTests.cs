/*
 * Builds a real ErrorCountersService over a fake counters adapter and a fake device lookup, then
 * drives NetworkErrorsViewModel by raising counter events on that adapter. The fake lookup answers
 * from the _devices dictionary, so a device must be added before its counters are raised for its
 * AVB interface to be known. The tests check per-interface affected-device counts and the clear
 * commands. They also check the selected error's description and that Free stops the view model
 * reacting to the diagram service.
 */
using Communication.Dto.Counters;
using Communication.Interfaces.Counters;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Tests.Model;
using ViewModels.Network;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.Network;

/// <summary>
/// The network tab's error list over the model's error counters, fed by a fake counters
/// adapter: a growing stream counter shows on the row of its error type and interface until it is
/// acknowledged, for one interface or all.
/// </summary>
public class NetworkErrorsViewModelTests
{
    private readonly Fake<IInputStreamCountersAdapter> _adapter = Fake<IInputStreamCountersAdapter>.Create();
    private readonly Fake<IFilteredDevicesService> _onlineDevices = Fake<IFilteredDevicesService>.Create();
    private readonly Fake<INetworkDiagramService> _diagram = Fake<INetworkDiagramService>.Create();
    private readonly Dictionary<EntityId, IDevice> _devices = new();
    private readonly NetworkErrorsViewModel _viewModel;

    public NetworkErrorsViewModelTests()
    {
        // Only GetDevice is answered, and any other call returns null. An id missing from _devices
        // also gives null through GetValueOrDefault.
        _onlineDevices.Returns = (method, args) => method.Name == nameof(IFilteredDevicesService.GetDevice)
            ? _devices.GetValueOrDefault((EntityId)args[0]!)
            : null;
        var counters = new ErrorCountersService(_onlineDevices.Object, _adapter.Object);
        counters.Start();
        var localization = Fake<ILocalizationService>.Create();
        // Any string-returning localization call echoes its first argument, so the names asserted
        // below equal the key, for example "InputStreamInterrupted".
        localization.Returns = (method, args) => method.ReturnType == typeof(string) ? $"{args[0]}" : null;
        _viewModel = new NetworkErrorsViewModel(counters, localization.Object, Fake<IAppSettingsService>.Create().Object,
            Fake<IAnalyticsService>.Create().Object, _diagram.Object);
    }

    /// <summary>
    /// The first test expects avbInterface 0 to be counted as primary and 1 as secondary.
    /// </summary>
    private void AddDevice(ulong id, uint avbInterface)
    {
        var device = Entities.Device(Entities.Online(id, avbInterface: avbInterface));
        _devices[device.EntityId] = device;
    }

    /// <summary>
    /// Raises the adapter's EventReceived with a single StreamInterrupted counter value for the
    /// given entity.
    /// </summary>
    private void Interrupted(ulong entity, uint count) =>
        _adapter.Raise("EventReceived", new InputStreamCountersReceivedEventArgs(entity, 0,
            new Dictionary<InputStreamCountersType, uint> { [InputStreamCountersType.StreamInterrupted] = count }));

    /// <summary>
    /// Single throws unless exactly one row carries this error type, so every assertion through Row
    /// also checks that.
    /// </summary>
    private NetworkErrorItem Row => _viewModel.Errors.Single(error => error.ErrorType == ErrorType.InputStreamInterrupted);

    [Fact]
    public void GrowingCounterShowsOnItsInterfaceRowUntilCleared()
    {
        AddDevice(0x1, avbInterface: 0);
        AddDevice(0x2, avbInterface: 1);
        // There is one row per ErrorType value even before any counter arrives.
        Assert.Equal(Enum.GetValues<ErrorType>().Length, _viewModel.Errors.Count);
        Assert.Equal("InputStreamInterrupted", Row.DisplayName);

        // Each device sends two rising values, 1 then 2 and 7 then 9. The asserts below count
        // devices, not events: 2 affected, with 1 on each interface.
        Interrupted(0x1, 1);
        Interrupted(0x1, 2);
        Interrupted(0x2, 7);
        Interrupted(0x2, 9);

        Assert.Equal(2, Row.TotalAffectedDevicesCount);
        Assert.Equal(1, Row.PrimaryAffectedDevicesCount);
        Assert.Equal(1, Row.SecondaryAffectedDevicesCount);
        Assert.Equal(2, _viewModel.TotalErrorsCount);

        // Clearing the secondary interface leaves the primary count alone and drops the total from
        // 2 to 1.
        _viewModel.ClearSecondaryErrorsCountCommand.Execute(Row);
        Assert.Equal(0, Row.SecondaryAffectedDevicesCount);
        Assert.Equal(1, Row.PrimaryAffectedDevicesCount);
        Assert.Equal(1, _viewModel.TotalErrorsCount);

        _viewModel.ClearPrimaryErrorsCountCommand.Execute(Row);
        Assert.Equal(0, _viewModel.TotalErrorsCount);
        Assert.False(Row.HasAnyErrors);
    }

    [Fact]
    public void ClearAllAcknowledgesEveryErrorAndSelectionDescribesIt()
    {
        AddDevice(0x3, avbInterface: 0);
        // Two rising values from one device still count as one error.
        Interrupted(0x3, 1);
        Interrupted(0x3, 4);
        Assert.Equal(1, _viewModel.TotalErrorsCount);

        _viewModel.SelectedError = Row;
        Assert.Equal("InputStreamInterrupted", _viewModel.CurrentErrorDescription);

        // The command takes no row, so a null argument clears every interface of every error.
        _viewModel.ClearTotalErrorsCountCommand.Execute(null);
        Assert.Equal(0, _viewModel.TotalErrorsCount);
        Assert.Equal(0, Row.PrimaryAffectedDevicesCount);

        _viewModel.SelectedError = null;
        Assert.Null(_viewModel.CurrentErrorDescription);
    }

    [Fact]
    public void FreedViewModelNoLongerFollowsTheDiagram()
    {
        // The getter reports true only after construction, so only a handler still attached after
        // Free could pick it up.
        _diagram.Returns = (method, _) => method.Name == "get_HasInterconnectedNetworkError" ? true : null;
        _viewModel.Free();

        _diagram.Raise("PropertyChanged", new System.ComponentModel.PropertyChangedEventArgs("HasInterconnectedNetworkError"));

        Assert.Equal(0, _viewModel.TotalErrorsCount);
    }
}
