using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using Model;
using Model.NetworkInterfaces;
using Model.Utils;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Settings;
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

    // A firmware upgrade keeps the machine awake through this service, and lets it sleep again.
    [AvaloniaFact]
    public async Task TheStartKeepsTheMachineAwakeWithTheVariantOfTheRunningSystem()
    {
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        bool wasAccepted = EulaUtils.IsEulaAccepted();
        await EulaUtils.SaveEulaAccepted();
        var app = new App();
        try
        {
            await app.StartAsync([]);
            var native = app.Services.GetRequiredService<INativeSystemFunctionsService>();

            native.PreventOsSleep();
            native.RevokeOsSleepPrevention();
        }
        finally
        {
            await Task.Run(app.Stop);
            if (!wasAccepted)
                File.Delete(Path.Combine(Consts.SettingsDir, "Eula.json"));
        }
    }

    [AvaloniaFact]
    public async Task TheMainWindowOpensWhereItWasLeft()
    {
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        string eula = Path.Combine(Consts.SettingsDir, "Eula.json");
        bool wasAccepted = EulaUtils.IsEulaAccepted();
        await EulaUtils.SaveEulaAccepted();
        var files = new AppSettingsFileService();
        await files.SaveSettings(new AppSettings { WindowPositioning = new WindowPositionSettings { LeftOffset = 40, TopOffset = 30, WindowWidth = 1000, WindowHeight = 700, IsWindowMaximized = true } });
        // The program starts with a desktop lifetime, which the headless session's application
        // lacks and no longer takes through its setter.
        var desktop = new ClassicDesktopStyleApplicationLifetime { Args = ["--debug", "--loopback"] };
        typeof(Application).GetField("_applicationLifetime", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(App.Current, desktop);
        try
        {
            App.Current.OnFrameworkInitializationCompleted();

            var window = Assert.IsType<MainWindow>(desktop.MainWindow);
            Assert.Equal(WindowState.Maximized, window.WindowState);
            Assert.Equal(new PixelPoint(40, 30), window.Position);
            Assert.Equal((1000, 700), (window.Width, window.Height));

            // Back to normal and moved, without a resize: the exit saves the new place.
            window.WindowState = WindowState.Normal;
            window.Position = new PixelPoint(100, 80);
            await App.Current.Services.GetRequiredService<IAppSettingsService>().Persist();
            Assert.Equal(new WindowPositionSettings { LeftOffset = 100, TopOffset = 80, WindowWidth = 1000, WindowHeight = 700 }, files.LoadSettings().WindowPositioning);
        }
        finally
        {
            await Task.Run(App.Current.Stop);
            files.RemoveSettingsFile();
            if (!wasAccepted)
                File.Delete(eula);
        }
    }
}
