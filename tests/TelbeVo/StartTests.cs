using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using Model.NetworkInterfaces;
using ViewModels.DialogsAndWindows;
using TelbeVo;
using TelbeVo.Utils;
using Xunit;

namespace Tests.TelbeVo;

/// <summary>
/// The start (J1): the controller service comes up on localhost:60061 and the window's services,
/// built by the composition root over the gRPC adapters, receive its state, once the licence is accepted.
/// </summary>
public class StartTests
{
    // On the Avalonia thread of the headless session: once a view test has run there, an
    // Application made on any other thread is refused.
    [AvaloniaFact]
    public async Task TheWindowsServicesReachTheControllerServiceThatTheStartRuns()
    {
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        var app = new App();
        try
        {
            // The start waits behind the licence until it is accepted (in the test process's own
            // home folder), as the licence dialog's Accept does.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => app.StartAsync(["--debug", "--loopback"]));
            await EulaUtils.SaveEulaAccepted();

            // Inside the try: a start that fails after the controller service is up still stops it.
            await app.StartAsync(["--debug", "--loopback"]);
            var interfaces = app.Services.GetRequiredService<INetworkInterfaceService>();
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (interfaces.AvailableInterfaces.Count == 0 && DateTime.UtcNow < deadline)
                await Task.Delay(50);

            Assert.NotEmpty(interfaces.AvailableInterfaces);
            // The main window's view model holds the five tabs.
            var mainWindow = app.Services.GetRequiredService<MainWindowViewModel>();
            var tabs = mainWindow.Tabs;
            Assert.Equal(["MainTabItem_Overview", "MainTabItem_Routing", "MainTabItem_Devices", "MainTabItem_Network", "MainTabItem_ChannelBasedRouting"], tabs.Select(tab => tab.TabName));
            // Each can be selected (the teaching tips of the tab are looked up on the way).
            foreach (var tab in tabs)
            {
                mainWindow.SelectedTab = tab;
                Assert.True(tab.IsTabSelected);
            }
        }
        finally
        {
            // Off the Avalonia thread: the stop waits on the web host's shutdown, which does not
            // end while that thread is blocked (the program's exit does the same on its UI thread).
            await Task.Run(app.Stop);
        }
    }
}
