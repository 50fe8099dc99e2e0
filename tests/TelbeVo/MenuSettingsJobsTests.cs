/*
 * Runs menu jobs against the program's own services. StartProgram builds the settings, theme,
 * view-mode, navigation and teaching-tip services over the real settings file, and a menu over
 * them with everything else faked, so a second call stands for a restart that reads what the first
 * persisted. Other tests start a ProgramChain in offline mode with virtual devices to reach stream
 * connections and change tracking. Others drive the unsaved-changes prompt through a dialog
 * service, or point the update service at no server or at a local one serving a wrongly signed
 * installer. Tests that touch the settings file remove it before and after.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using Avalonia.Media;
using Avalonia.Styling;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using NetSparkleUpdater;
using NetSparkleUpdater.Interfaces;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using Tests.ViewModels;
using TelbeVo;
using TelbeVo.Services;
using ViewModels;
using ViewModels.AutoUpdate;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MainWindow;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The menu's settings that are kept (colour and view mode, teaching tips, reset from the Debug
/// window) across a restart over the same settings file; remove all stream connections and exit
/// with unsaved changes, over the program chain in offline mode; the update check, which reaches no
/// server here, and refuses an update whose signature does not verify.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class MenuSettingsJobsTests
{
    /// <summary>
    /// Holds the services one start builds, so a test can reach both the menu and what lies behind
    /// it.
    /// </summary>
    private sealed record Start(AppSettingsService Settings, AppThemeService Theme, AppViewModeService ViewMode,
        NavigationService Navigation, TeachingTipsService Tips, AppMenuBarViewModel Menu);

    /// <summary>
    /// The settings-side services as the program's start builds them, online, and the menu over them
    /// (the start applies the saved colour mode with the theme service's Init, on the UI thread).
    /// </summary>
    private static Start StartProgram(IStreamConnectionsService? connections = null)
    {
        // One analytics instance is shared by every service of this start.
        var analytics = new LogAnalyticsService();
        // The settings service reads and writes the real settings file, so a second start sees
        // what the first persisted.
        var settings = new AppSettingsService(new AppSettingsFileService(), Fake<IWindowPositionService>.Create().Object);
        var theme = new AppThemeService(settings, analytics);
        var viewMode = new AppViewModeService(settings, analytics);
        var navigation = new NavigationService(viewMode, analytics);
        var appState = Fake<IMainAppStateService>.Create();
        // Only IsOnlineMode is answered, as true; other state reads get defaults.
        appState.Returns = (method, _) => method.Name == "get_IsOnlineMode" ? true : null;
        var tips = new TeachingTipsService(settings, viewMode, navigation, appState.Object, analytics, new CommandQueue(), InlineDispatcher.Create());
        var onlineDevices = Fake<IFilteredDevicesService>.Create();
        // No devices and no systems are online, so the menu starts from an empty network.
        onlineDevices.Returns = (method, _) => method.Name == nameof(IFilteredDevicesService.GetDevices) ? new List<IDevice>() : null;
        var systems = Fake<IDeviceSystemService>.Create();
        systems.Returns = (method, _) => method.Name == "get_AvailableSystems" ? new List<DeviceSystem>() : null;
        // connections lets a test hand in the chain's stream connections service; otherwise a fake
        // is used.
        var menu = new AppMenuBarViewModel(settings, appState.Object, analytics, Fake<IImportExportService>.Create().Object,
            Fake<IAppLifecycleService>.Create().Object, tips, Fake<INavigliDialogService>.Create().Object,
            Fake<IGenericDialogService<IUserFeedbackDialogViewModel>>.Create().Object, Fake<IGenericDialogService<IAboutDialogViewModel>>.Create().Object,
            Fake<IDebugWindowService>.Create().Object, Fake<IMessageCenterDisplayService>.Create().Object,
            Fake<IEventLogMessagesService>.Create().Object, theme, viewMode, connections ?? Fake<IStreamConnectionsService>.Create().Object,
            Fake<IUserGuideService>.Create().Object, InlineDispatcher.Create(), onlineDevices.Object, systems.Object,
            Fake<IGenericDialogService<IOrganiseDevicesDialogViewModel>>.Create().Object, Fake<IUpdateSectionViewModel>.Create().Object);
        // The main window selects its first tab, which lets the tips show.
        navigation.NotifyTabChanged(Fake<IAppTab>.Create().Object);
        return new Start(settings, theme, viewMode, navigation, tips, menu);
    }

    [AvaloniaFact]
    public async Task J37_ColourAndViewModeChosenInTheMenu_AreKeptAcrossARestart()
    {
        // Removes any settings file left by an earlier run, so the first start begins from
        // defaults.
        new AppSettingsFileService().RemoveSettingsFile();
        // The requested theme variant belongs to the whole application, so it is saved here and
        // restored in the finally.
        var variant = App.Current.RequestedThemeVariant;
        try
        {
            var first = StartProgram();
            first.Menu.ColorMode = ColorMode.Dark;
            first.Menu.ViewMode = AppViewMode.Channels;
            // Setting the menu's colour mode changes the application's requested variant at once.
            Assert.Equal(ThemeVariant.Dark, App.Current.RequestedThemeVariant);
            // The views' theme brushes follow the mode (the sections' grey is no longer the light one).
            Assert.True(App.Current.TryFindResource("Gray1Brush", ThemeVariant.Light, out var light));
            Assert.True(App.Current.TryFindResource("Gray1Brush", App.Current.ActualThemeVariant, out var dark));
            // The same brush key resolves to a different colour under the light and the actual
            // variant.
            Assert.NotEqual(((ISolidColorBrush)light!).Color, ((ISolidColorBrush)dark!).Color);
            await first.Settings.Persist();
            // Resetting to Light leaves the restart's Init as the only thing that can bring Dark
            // back.
            App.Current.RequestedThemeVariant = ThemeVariant.Light;

            var restarted = StartProgram();
            // Init applies the persisted colour mode, as the program's start does.
            restarted.Theme.Init();
            Assert.Equal(ThemeVariant.Dark, App.Current.RequestedThemeVariant);
            Assert.Equal(ColorMode.Dark, restarted.Menu.ColorMode);
            Assert.Equal(AppViewMode.Channels, restarted.Menu.ViewMode);
            // The view mode is checked both on the menu and on the service behind it.
            Assert.Equal(AppViewMode.Channels, restarted.ViewMode.AppViewMode);
        }
        finally
        {
            App.Current.RequestedThemeVariant = variant;
            new AppSettingsFileService().RemoveSettingsFile();
        }
    }

    [Fact]
    public async Task J39_ATipDismissedStaysHiddenAfterARestart_UntilTheDebugWindowResetsTheTips()
    {
        new AppSettingsFileService().RemoveSettingsFile();
        try
        {
            var first = StartProgram();
            // The tips are answered in the order they appear: accept, then remind later, then
            // dismiss.
            await ProgramChain.Until(() => first.Menu.TeachingTipSaveLoadGeneralIsVisible);
            first.Menu.TeachingTipSaveLoadGeneralAcceptCommand.Execute(null);
            await ProgramChain.Until(() => first.Menu.TeachingTipCbrModeIsVisible);
            first.Menu.TeachingTipCbrModeRemindLaterCommand.Execute(null);
            await ProgramChain.Until(() => first.Menu.TeachingTipOfflineSwitchModeIsVisible);
            first.Menu.TeachingTipOfflineSwitchModeDismissCommand.Execute(null);
            // Waits for the dismissal to take effect before persisting, so the saved settings
            // include it.
            await ProgramChain.Until(() => !first.Menu.TeachingTipOfflineSwitchModeIsVisible);
            await first.Settings.Persist();

            var restarted = StartProgram();
            // After the restart, the tip answered with remind later shows again while the accepted
            // one stays hidden.
            await ProgramChain.Until(() => restarted.Menu.TeachingTipCbrModeIsVisible);
            Assert.False(restarted.Menu.TeachingTipSaveLoadGeneralIsVisible);

            var devices = Fake<IDevicesService>.Create();
            devices.Returns = (method, _) => method.Name == nameof(IDevicesService.GetDevices) ? new List<IDevice>() : null;
            // A Debug window view model over the restarted start's settings and tips, with
            // everything else faked.
            var debugWindow = new DebugWindowViewModel(devices.Object, Fake<IFilePickerDialogService>.Create().Object,
                InlineDispatcher.Create(), Fake<INavigliDialogService>.Create().Object, Fake<global::Model.MessageCenter.IMessageCenterService>.Create().Object,
                restarted.Settings, Fake<IPendingOperationService>.Create().Object, restarted.Tips, Fake<global::Model.FeatureFlags.IFeatureFlagsService>.Create().Object);
            // The reset makes the accepted tip show again.
            debugWindow.ResetTeachingTipsCommand.Execute(null);
            await ProgramChain.Until(() => restarted.Menu.TeachingTipSaveLoadGeneralIsVisible);
            // Persisted so that the next start also sees the reset.
            await restarted.Settings.Persist();

            var again = StartProgram();
            // A third start over the same file shows the tip.
            await ProgramChain.Until(() => again.Menu.TeachingTipSaveLoadGeneralIsVisible);
        }
        finally
        {
            new AppSettingsFileService().RemoveSettingsFile();
        }
    }

    [Fact]
    public async Task J32_RemoveAllStreamConnections_FromTheMenu()
    {
        // An offline program chain; the using declaration disposes it when the test ends.
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        // One talker and two listeners from virtual device descriptions.
        var listeners = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2);
        // Binds stream 0 of each listener to the talker's stream 0, two audio connections in all.
        await chain.Controller.BindStreams(listeners.Select(listener =>
            new StreamConnectionId(new ListenerStreamId(listener.EntityId, 0), new TalkerStreamId(talker.EntityId, 0))).ToList());
        // The menu is built over the chain's stream connections, so its command acts on the
        // chain's connections.
        var menu = StartProgram(chain.StreamConnections).Menu;
        // Waits until both connections are up and the command can execute.
        await ProgramChain.Until(() => chain.StreamConnections.GetAvailableConnections().Count(c => c.IsConnected) == 2
                                       && menu.RemoveAllAudioStreamConnectionsCommand.CanExecute(null));

        await menu.RemoveAllAudioStreamConnectionsCommand.ExecuteAsync(null);

        // Both the service and the menu must report no audio connection left.
        await ProgramChain.Until(() => !chain.StreamConnections.HasAnyAudioConnection() && !menu.HasAnyAudioStreamConnection);
    }

    [Fact]
    public async Task J38_Exit_WithUnsavedChanges_CancelKeepsTheWindow_SaveExportsAndCloses()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
        // Adding a device leaves unsaved changes.
        await ProgramChain.Until(() => chain.ChangeTracking.HasUnsavedChanges);
        // The dialog fake reads this variable on each call, so changing it later changes the
        // answer.
        var answer = UnsavedChangesConfirmationDialogViewModel.DialogResult.CANCEL;
        var dialogs = Fake<INavigliDialogService>.Create();
        // Only the generic ShowDialog for the unsaved-changes view model answers; other dialogs
        // get defaults.
        dialogs.Returns = (method, _) => method.Name == nameof(INavigliDialogService.ShowDialog)
                                         && method.GetGenericArguments().SingleOrDefault() == typeof(IUnsavedChangesConfirmationDialogViewModel)
            ? Task.FromResult<object?>(answer)
            : null;
        var export = Fake<IImportExportService>.Create();
        // The export answers a new temporary file, as if the user had picked it.
        export.Returns = (method, _) => method.Name == nameof(IImportExportService.ExportWithFilePicker)
            ? Task.FromResult<Uri?>(new Uri(Path.GetTempFileName()))
            : null;
        // The tabs container and the window get the same navigation service, which the window
        // takes twice.
        var viewModeService = Fake<IAppViewModeService>.Create().Object;
        var navigation = new NavigationService(viewModeService, new LogAnalyticsService());
        var tabs = new AppTabsContainer(Fake<global::ViewModels.Overview.IOverviewMainTabViewModel>.Create().Object,
            Fake<global::ViewModels.Routing.IRoutingMainTabViewModel>.Create().Object, Fake<global::ViewModels.Devices.IDevicesMainTabViewModel>.Create().Object,
            Fake<global::ViewModels.Network.INetworkMainTabViewModel>.Create().Object,
            Fake<global::ViewModels.ChannelBasedRouting.IChannelBasedRoutingMainTabViewModel>.Create().Object, viewModeService, navigation);
        // Only the change tracking, the dialog fake and the export fake matter here; the rest is
        // faked with defaults.
        var window = new MainWindowViewModel(NLog.LogManager.CreateNullLogger(), Fake<IMainAppStateService>.Create().Object, navigation,
            Fake<IMessageCenterDisplayService>.Create().Object, Fake<IAppSettingsService>.Create().Object, new LogAnalyticsService(),
            dialogs.Object, chain.ChangeTracking, Fake<ITeachingTipsService>.Create().Object, Fake<IAppTabErrorsNotificationService>.Create().Object,
            export.Object, Fake<IAppMenuBarViewModel>.Create().Object, Fake<IAppStatusBarViewModel>.Create().Object,
            Fake<global::ViewModels.MessageCenter.IMessageCenterViewModel>.Create().Object, tabs, navigation,
            Fake<IDifferentClockDomainsDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object);

        Assert.True(window.HasUnsavedChanges);
        // Cancel keeps the window open, keeps the unsaved state and exports nothing.
        Assert.Equal(MainWindowClosingWarningResult.CancelClosing, await window.ConfirmClosingWarningAsync());
        Assert.True(window.HasUnsavedChanges);
        Assert.Empty(export.CallsTo(nameof(IImportExportService.ExportWithFilePicker)));

        // The same window, now answered with Save.
        answer = UnsavedChangesConfirmationDialogViewModel.DialogResult.SAVE;
        // Save exports once through the file picker, clears the unsaved state and lets the window
        // close.
        Assert.Equal(MainWindowClosingWarningResult.CloseWindow, await window.ConfirmClosingWarningAsync());
        Assert.Single(export.CallsTo(nameof(IImportExportService.ExportWithFilePicker)));
        Assert.False(window.HasUnsavedChanges);
    }

    /// <summary>
    /// Exit with unsaved changes as the window's close asks: the dialog service prepares the
    /// registered view model and opens it in the generic dialog, with its question, Save, Discard
    /// and a Cancel that can be pressed and answers CANCEL. (A headless test has no main window to
    /// open it over, so the test shows the prepared view model in the dialog itself.)
    /// </summary>
    [AvaloniaFact]
    public void J38_UnsavedChangesPrompt_FromTheDialogService_OffersSaveDiscardCancel()
    {
        var localization = Fake<ILocalizationService>.Create();
        // Localization returns the key it is given, so the texts asserted below are localization
        // keys.
        localization.Returns = (method, args) => method.Name == nameof(ILocalizationService.ResolveLocalization) ? args[0] : null;
        // A minimal container holding the dialog service and the unsaved-changes view model as
        // singletons, so the service and the test get the same view model instance.
        var provider = new ServiceCollection()
            .AddSingleton(localization.Object)
            .AddSingleton<INavigliDialogService>(p => new global::TelbeVo.Services.Dialogs.NavigliDialogService(p, localization.Object))
            .AddSingleton<IUnsavedChangesConfirmationDialogViewModel, UnsavedChangesConfirmationDialogViewModel>()
            .BuildServiceProvider();
        // The result is discarded: the call is made for the view model it prepares, which the
        // container holds as a singleton.
        _ = provider.GetRequiredService<INavigliDialogService>().ShowDialog<IUnsavedChangesConfirmationDialogViewModel>();
        var viewModel = provider.GetRequiredService<IUnsavedChangesConfirmationDialogViewModel>();
        var dialog = new global::TelbeVo.DialogsAndWindows.NavigliDialog { DataContext = viewModel };
        dialog.Show();
        // Runs the pending UI jobs so the dialog's content exists before it is searched.
        Dispatcher.UIThread.RunJobs();

        Assert.Contains(dialog.GetVisualDescendants().OfType<TextBlock>(), text => text.Text == "UnsavedChangesConfirmationDialog_Content");
        // Only visible buttons with a string caption count.
        var buttons = dialog.GetVisualDescendants().OfType<Button>()
            .Where(button => button.IsEffectivelyVisible && button.Content is string).ToList();
        // The buttons appear in this order: Save, Discard, Cancel.
        Assert.Equal(["UnsavedChangesConfirmationDialog_Save", "UnsavedChangesConfirmationDialog_Discard", "Dialog_Cancel"],
            buttons.Select(button => (string)button.Content!));
        Assert.True(buttons.Last().IsEffectivelyEnabled);
        // Pressing Cancel through its command sets the view model's result to CANCEL.
        buttons.Last().Command!.Execute(null);
        Assert.Equal(UnsavedChangesConfirmationDialogViewModel.DialogResult.CANCEL, viewModel.Result);
        dialog.Close();
    }

    [Fact]
    public async Task J33_CheckForUpdates_NoServerReached_ShowsTheCouldNotConnectDialog()
    {
        var localization = Fake<ILocalizationService>.Create();
        // Every localization call returns its first argument when that is a string, so texts stay
        // keys.
        localization.Returns = (_, args) => args.FirstOrDefault() as string;
        var dialogs = Fake<INavigliDialogService>.Create();
        // A NavigliDialogService builds the dialog view model; only its GetViewModelBuilder is
        // used, with no provider given.
        dialogs.Returns = (method, _) => method.Name == nameof(INavigliDialogService.GetViewModelBuilder)
            ? new global::TelbeVo.Services.Dialogs.NavigliDialogService(null!, localization.Object).GetViewModelBuilder()
            : null;
        // The section is given localization keys for its texts, which the localization fake
        // returns unchanged.
        var section = new global::ViewModels.AutoUpdate.UpdateSectionViewModel("AppUpdate_Button_Downloading", "AppUpdate_Button_Install",
            "AppUpdate_Button_Available", "AppUpdate_UpToDate_Title", "AppUpdate_Error_Title", "AppUpdate_UpToDate_Content",
            "AppUpdate_CouldntConnect_Content", "AppUpdate_DownloadFailed_Content", "Dialog_Ok", "AppName",
            new global::TelbeVo.Services.AutoUpdate.SparkleUpdateService(), Fake<IAppLifecycleService>.Create().Object, InlineDispatcher.Create(),
            Fake<IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?>>.Create().Object, dialogs.Object,
            localization.Object, new LogAnalyticsService());

        // With no appcast server reachable, the check cannot connect.
        await section.CheckForUpdateCommand.ExecuteAsync(null);

        // One dialog is shown, and its content is the could-not-connect text.
        var shown = (global::ViewModels.DialogsAndWindows.NavigliDialogViewModel)Assert.Single(dialogs.CallsTo(nameof(INavigliDialogService.ShowDialog)))[0]!;
        Assert.Equal("AppUpdate_CouldntConnect_Content", shown.Content);
        // The check leaves the section idle and without an available version.
        Assert.False(section.IsBusy);
        Assert.False(section.IsNewVersionAvailable);
    }

    [Fact]
    public async Task J33_UpdateSignedWithAnotherKey_IsRefused()
    {
        // An installer signed with a key of the test's own, not the one that the program trusts.
        var keys = new Ed25519KeyPairGenerator();
        // A fresh key pair from a secure random source, so its signature cannot match the key the
        // program checks against.
        keys.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
        var signer = new Ed25519Signer();
        signer.Init(true, keys.GenerateKeyPair().Private);
        byte[] installer = "installer"u8.ToArray();
        signer.BlockUpdate(installer, 0, installer.Length);
        // The signature over the installer bytes, base64-encoded as the appcast carries it.
        string signature = Convert.ToBase64String(signer.GenerateSignature());

        // Binding to port 0 lets the system pick a free port, which is read and then released for
        // the HTTP listener.
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        using var server = new System.Net.HttpListener();
        server.Prefixes.Add($"http://localhost:{port}/");
        server.Start();
        // Serves a single request with the installer bytes and then closes the response.
        var served = Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            await context.Response.OutputStream.WriteAsync(installer);
            context.Response.Close();
        });
        string name = $"update-{Guid.NewGuid():N}.bin";
        var service = new global::TelbeVo.Services.AutoUpdate.SparkleUpdateService();
        // The updater sits in a private field, reached by reflection to swap its appcast
        // downloader.
        var sparkle = (SparkleUpdater)service.GetType()
            .GetField("_sparkle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(service)!;
        // The appcast advertises version 999.0.0 with the installer on the local server and the
        // test's signature.
        sparkle.AppCastDataDownloader = new AppCastText($"""
            <rss xmlns:sparkle="http://www.andymatuschak.org/xml-namespaces/sparkle"><channel><item><title>Update</title>
            <enclosure url="http://localhost:{port}/{name}" sparkle:version="999.0.0" sparkle:signature="{signature}" /></item></channel></rss>
            """);

        await service.CheckUpdates();
        // The version is found, so the appcast was read.
        Assert.Equal(new Version(999, 0, 0), service.AvailableVersion?.Version);

        // The download is refused: it yields null instead of a file.
        Assert.Null(await service.TryDownloadUpdate());
        // The server's task completes only after the installer was requested, so the refusal came
        // after the download and not from a failed connection.
        await served;
        // No file under the enclosure's name is left in the temporary directory.
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), name)));
    }

    /// <summary>
    /// Hands the updater the same fixed appcast text for any URL.
    /// </summary>
    private sealed class AppCastText(string data) : IAppCastDataDownloader
    {
        public Task<string> DownloadAndGetAppCastDataAsync(string url) => Task.FromResult(data);
    }
}
