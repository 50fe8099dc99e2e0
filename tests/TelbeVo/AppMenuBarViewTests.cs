/*
 * Drives the menu bar in a headless Avalonia window over a program chain started online. The app
 * state and menu bar view model take the chain's devices, online mode, pending operations and
 * stream connections, with fakes for every other dependency. The switch test presses Space on the
 * focused switch and waits on the switch's checked and enabled state before checking the chain's
 * mode and the app state. The focus test checks that Tab and Shift+Tab move between neighbouring
 * tab stops. The dialog test uses a localization fake that echoes keys, so the button texts are
 * the resource keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.OnlineMode;
using Model.StreamConnections;
using Model.SystemId;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.MainWindow;
using TelbeVo.Services;
using ViewModels.AutoUpdate;
using TelbeVo.DialogsAndWindows;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MainWindow;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// Switching online/offline from the menu bar's online/offline switch: a click goes through
/// the application state and the online mode service to the controller's offline endpoint, and the
/// switch shows the mode that the service is in.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class AppMenuBarViewTests
{
    [AvaloniaFact]
    public async Task OnlineOfflineSwitch_GoesOfflineAndBack_AndShowsTheMode()
    {
        // The chain runs and stops off the UI thread, as the program's services do.
        var chain = await Task.Run(ProgramChain.StartOnline);
        try
        {
            var appState = CreateAppState(chain);
            var viewModel = CreateViewModel(chain, appState);
            var menuBar = new AppMenuBar { DataContext = viewModel };
            var window = new Window { Content = menuBar, Width = 1200, Height = 100 };
            window.Show();
            var onlineSwitch = menuBar.GetVisualDescendants().OfType<NavigliToggleSwitch>().Single(toggle => toggle.Name == "xe_OnlineModeButton");
            // Checked means online; the chain starts online.
            Assert.True(onlineSwitch.IsChecked);

            // The first pass goes offline and the second comes back, so the switch's checked state
            // must equal the expected mode after each press.
            foreach (bool online in new[] { false, true })
            {
                // The switch is focused so that the Space press and release reach it and toggle
                // it.
                onlineSwitch.Focus();
                window.KeyPressQwerty(PhysicalKey.Space, RawInputModifiers.None);
                window.KeyReleaseQwerty(PhysicalKey.Space, RawInputModifiers.None);
                // Waiting for IsEnabled as well keeps the next pass from pressing a switch that is
                // still disabled.
                await ProgramChain.Until(() => onlineSwitch.IsChecked == online && onlineSwitch.IsEnabled);
                Assert.Equal(online ? OperationMode.Online : OperationMode.Offline, chain.OnlineMode.State);
                // The app state's offline flag is the inverse of the switch.
                Assert.Equal(!online, appState.IsOfflineMode);
            }

            // While the controller has operations pending the app is busy, and the switch waits.
            IPendingOperationService pending = chain.PendingOperations;
            // A simulated pending operation makes the app busy, which should disable the switch
            // until it is cleared.
            await pending.SimulatePendingOperation(true);
            await ProgramChain.Until(() => !onlineSwitch.IsEnabled);
            await pending.SimulatePendingOperation(false);
            await ProgramChain.Until(() => onlineSwitch.IsEnabled);
        }
        finally
        {
            // This runs in finally so that the chain is closed even when an assertion fails.
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Tab in the menu bar moves the focus on to the next tab stop, and Shift+Tab back.
    /// </summary>
    [AvaloniaFact]
    public async Task J1_MenuBar_TabMovesForward_ShiftTabBack()
    {
        var chain = await Task.Run(ProgramChain.StartOnline);
        try
        {
            var menuBar = new AppMenuBar { DataContext = CreateViewModel(chain, CreateAppState(chain)) };
            var window = new Window { Content = menuBar, Width = 1200, Height = 100 };
            window.Show();
            // The stops are the focusable, enabled, visible elements in visual-tree order; the
            // test needs at least three of them.
            var stops = menuBar.GetVisualDescendants().OfType<InputElement>().Where(e => e.Focusable && e.IsEffectivelyEnabled && e.IsEffectivelyVisible).ToList();

            stops[1].Focus();
            window.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.None);
            Assert.Same(stops[2], window.FocusManager!.GetFocusedElement());
            // The same key with Shift is expected to move focus back to the previous stop.
            window.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.Shift);
            Assert.Same(stops[1], window.FocusManager!.GetFocusedElement());
            window.Close();
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The online mode service and pending operations are real, so the switch reaches the
    /// controller. LogAnalyticsService is a real instance; the dialog, import/export and user guide
    /// services are fakes.
    /// </summary>
    private static MainAppStateService CreateAppState(ProgramChain chain) =>
        new(chain.Devices, chain.OnlineMode, new DispatcherService(),
            Fake<IImportExportService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<IUserGuideService>.Create().Object, new LogAnalyticsService(), chain.PendingOperations);

    private static AppMenuBarViewModel CreateViewModel(ProgramChain chain, MainAppStateService appState)
    {
        var systems = Fake<IDeviceSystemService>.Create();
        // get_AvailableSystems is the property getter's method name, so AvailableSystems reads as
        // an empty list and every other call returns null.
        systems.Returns = (method, _) => method.Name == "get_AvailableSystems" ? new List<DeviceSystem>() : null;
        return new AppMenuBarViewModel(Fake<IAppSettingsService>.Create().Object, appState,
            Fake<IAnalyticsService>.Create().Object, Fake<IImportExportService>.Create().Object, Fake<IAppLifecycleService>.Create().Object,
            Fake<ITeachingTipsService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<IGenericDialogService<IUserFeedbackDialogViewModel>>.Create().Object, Fake<IGenericDialogService<IAboutDialogViewModel>>.Create().Object,
            Fake<IDebugWindowService>.Create().Object, Fake<IMessageCenterDisplayService>.Create().Object,
            Fake<IEventLogMessagesService>.Create().Object, Fake<IAppThemeService>.Create().Object, Fake<IAppViewModeService>.Create().Object,
            chain.StreamConnections, Fake<IUserGuideService>.Create().Object, new DispatcherService(),
            chain.Devices.CreateFilteredDevicesService(DevicesFilter.OnlineMilan), systems.Object,
            Fake<IGenericDialogService<IOrganiseDevicesDialogViewModel>>.Create().Object, Fake<IUpdateSectionViewModel>.Create().Object);
    }

    /// <summary>
    /// Going offline with devices present: the prompt, as the dialog service shows it (the generic
    /// dialog over its view model), offers each way out, and Copy closes it with the choice that
    /// brings the devices into offline mode.
    /// </summary>
    [AvaloniaFact]
    public void OfflinePrompt_OffersSaveCopyDiscardCancel_AndCopyClosesWithCopy()
    {
        var localization = Fake<ILocalizationService>.Create();
        // ResolveLocalization returns its first argument, so each resource key shows unchanged as
        // the button text.
        localization.Returns = (method, args) => method.Name == nameof(ILocalizationService.ResolveLocalization) ? args[0] : null;
        var viewModel = new OnlineModeExitDialogViewModel(Fake<INavigliDialogService>.Create().Object, localization.Object);
        var dialog = new NavigliDialog { DataContext = viewModel };
        dialog.Show();
        // RunJobs lets bindings and layout run so that the dialog's buttons exist in the visual
        // tree.
        Dispatcher.UIThread.RunJobs();

        var buttons = dialog.GetVisualDescendants().OfType<Button>().Where(button => button.IsEffectivelyVisible).ToList();
        // Buttons whose content is not a string are filtered out, and the remaining keys must
        // appear in this visual order.
        Assert.Equal(["OnlineModeExitDialog_Save", "OnlineModeExitDialog_Copy", "OnlineModeExitDialog_Discard", "Dialog_Cancel"],
            buttons.Select(button => button.Content as string).Where(content => content != null));
        // The Copy command is executed directly rather than through a click.
        buttons.Single(button => Equals(button.Content, "OnlineModeExitDialog_Copy")).Command!.Execute(null);

        Assert.Equal(OnlineModeExitDialogViewModel.DialogResult.COPY, viewModel.Result);
        dialog.Close();
    }
}
