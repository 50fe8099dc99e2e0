using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.SystemId;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.MainWindow;
using ViewModels.AutoUpdate;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MainWindow;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// Switching online/offline (J2) starts at the menu bar's online/offline switch: a click asks the
/// application state to toggle the mode.
/// </summary>
public class AppMenuBarViewTests
{
    [AvaloniaFact]
    public void OnlineOfflineSwitch_TogglesTheOnlineMode()
    {
        var appState = Fake<IMainAppStateService>.Create();
        var onlineDevices = Fake<IFilteredDevicesService>.Create();
        onlineDevices.Returns = (method, _) => method.Name == nameof(IFilteredDevicesService.GetDevices) ? new List<IDevice>() : null;
        var systems = Fake<IDeviceSystemService>.Create();
        systems.Returns = (method, _) => method.Name == "get_AvailableSystems" ? new List<DeviceSystem>() : null;
        var viewModel = new AppMenuBarViewModel(Fake<IAppSettingsService>.Create().Object, appState.Object,
            Fake<IAnalyticsService>.Create().Object, Fake<IImportExportService>.Create().Object, Fake<IAppLifecycleService>.Create().Object,
            Fake<ITeachingTipsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<IGenericDialogService<IUserFeedbackDialogViewModel>>.Create().Object, Fake<IGenericDialogService<IAboutDialogViewModel>>.Create().Object,
            Fake<IDebugWindowService>.Create().Object, Fake<IMessageCenterDisplayService>.Create().Object,
            Fake<IEventLogMessagesService>.Create().Object, Fake<IAppThemeService>.Create().Object, Fake<IAppViewModeService>.Create().Object,
            Fake<IStreamConnectionsService>.Create().Object, Fake<IUserGuideService>.Create().Object, Fake<IDispatcherService>.Create().Object,
            onlineDevices.Object, systems.Object, Fake<IGenericDialogService<IOrganiseDevicesDialogViewModel>>.Create().Object,
            Fake<IUpdateSectionViewModel>.Create().Object);
        var menuBar = new AppMenuBar { DataContext = viewModel };
        var window = new Window { Content = menuBar, Width = 1200, Height = 100 };
        window.Show();

        var onlineSwitch = menuBar.GetVisualDescendants().OfType<NavigliToggleSwitch>().Single(toggle => toggle.Name == "xe_OnlineModeButton");
        onlineSwitch.Focus();
        window.KeyPressQwerty(PhysicalKey.Space, RawInputModifiers.None);
        window.KeyReleaseQwerty(PhysicalKey.Space, RawInputModifiers.None);
        Dispatcher.UIThread.RunJobs();

        Assert.Single(appState.CallsTo(nameof(IMainAppStateService.ToggleOnlineModeAsync)));
    }
}
