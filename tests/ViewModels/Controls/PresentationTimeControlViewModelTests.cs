/*
 * Sets a talker stream's presentation time by checking one of the control's presets, then waits
 * for the stream to report that time. It then checks the control's formatted text and that exactly
 * one preset is left checked. The service under the control reaches the chain's devices through
 * redundant-connection handling and a command queue, so the change travels the same path as in the
 * running program.
 */
using Model.Analytics;
using Model.StreamInfo;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Controls;

/// <summary>
/// A talker stream's presentation time set from the control's presets, over the presentation
/// time service and the whole program chain in offline mode on a virtual device.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class PresentationTimeControlViewModelTests
{
    [Fact]
    public async Task J25_CheckingAPresetSetsThePresentationTime_WhichComesBackChecked()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var stream = new ObservableDevice(device).OutputStreams[0];
        var presentationTimes = new PresentationTimeService(new RedundantConnectionsService(chain.Devices, chain.StreamConnections, new CommandQueue()));
        using var control = new PresentationTimeControlViewModel(stream, ApplicationPlace.RoutingTab, presentationTimes,
            Fake<IMainAppStateService>.Create().Object, InlineDispatcher.Create(), Fake<INavigliDialogService>.Create().Object, new LogAnalyticsService());
        // The preset must differ from the stream's current time and be enabled, so checking it
        // always forces a real change; First throws if the virtual device offers no such preset.
        var preset = control.Presets.First(item => item.PresentationTime != stream.PresentationTime && item.IsEnabled);

        preset.IsChecked = true;

        // Checking the preset is not awaited, so the test waits on the stream model until the new
        // time arrives.
        await ProgramChain.Until(() => stream.PresentationTime == preset.PresentationTime);
        // The expected text is nanoseconds divided by a million, to three places: 2,000,000 ns
        // reads "2.000 ms".
        Assert.Equal($"{preset.PresentationTime.Nanoseconds / 1_000_000d:0.000} ms", control.FormattedPresentationTime);
        Assert.Single(control.Presets, item => item.IsChecked);
    }
}
