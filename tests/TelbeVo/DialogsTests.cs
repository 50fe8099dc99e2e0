using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Communication.Interfaces.Controller;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.Utils;
using TelbeVo.Controls.Common;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Properties;
using TelbeVo.Services;
using TelbeVo.Services.Dialogs;
using TelbeVo.Startup;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The dialogs as the program shows them: each view over the view model that its service gives it.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DialogsTests
{
    /// <summary>
    /// The EULA gate's dialog shows the licence with its accept and reject buttons, and reject
    /// runs the command that the start hands in.
    /// </summary>
    [AvaloniaFact]
    public void J1_EulaDialog_ShowsTheLicence_AndRejectRunsTheStartsCommand()
    {
        bool rejected = false;
        var dialog = new NavigliDialog
        {
            DataContext = StartupDialogHelper.CreateEulaDialogVM(new RelayCommand(() => rejected = true)),
        };
        dialog.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.Contains(dialog.GetVisualDescendants().OfType<NavigliHtmlLabel>(), label => !string.IsNullOrWhiteSpace(label.Text));
        var buttons = dialog.GetVisualDescendants().OfType<NavigliButton>().Where(button => button.IsEffectivelyVisible).ToList();
        Assert.Contains(buttons, button => Equals(button.Content, Resources.EulaDialog_AcceptButton));
        buttons.Single(button => Equals(button.Content, Resources.EulaDialog_RejectButton)).Command!.Execute(null);

        Assert.True(rejected);
        dialog.Close();
    }

    /// <summary>
    /// Tab in the EULA dialog moves the focus on from the focused button to the next one, and
    /// Shift+Tab back.
    /// </summary>
    [AvaloniaFact]
    public void J1_EulaDialog_TabMovesFromButtonToButton()
    {
        var dialog = new NavigliDialog { DataContext = StartupDialogHelper.CreateEulaDialogVM(new RelayCommand(() => { })) };
        dialog.Show();
        Dispatcher.UIThread.RunJobs();
        var buttons = dialog.GetVisualDescendants().OfType<NavigliButton>().Where(button => button.IsEffectivelyVisible).ToList();

        buttons[0].Focus();
        dialog.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.None);
        Assert.Same(buttons[1], dialog.FocusManager!.GetFocusedElement());
        dialog.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.Shift);
        Assert.Same(buttons[0], dialog.FocusManager!.GetFocusedElement());
        dialog.Close();
    }

    /// <summary>
    /// The load-offline dialog lists the devices of a saved network-state file.
    /// </summary>
    [AvaloniaFact]
    public async Task J8_LoadOfflineDialog_ListsTheDevicesOfTheFile()
    {
        var file = Path.GetTempFileName();
        // The program chain runs off the UI thread, as the window's services do.
        var (devices, preview) = await Task.Run(async () =>
        {
            using (var first = await ProgramChain.StartOffline())
            {
                var saved = await first.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
                await saved[0].ChangeName("Front of house");
                await ProgramChain.Until(() => first.Devices.GetDevices().Any(d => d.Name == "Front of house"));
                await first.Controller.ExportNetworkState(file, false);
            }
            using var chain = await ProgramChain.StartOffline();
            return ((IDevicesService)chain.Devices, await chain.Controller.PreloadNetworkState(file));
        });
        var service = new LoadOfflineNetworkStateDialogService(devices, Fake<IControllerService>.Create().Object,
            new LogAnalyticsService(), Fake<IAppSettingsService>.Create().Object, Fake<INavigliDialogService>.Create().Object);
        // As the service builds its dialog for the file (ShowDialog(Uri) shows it over the main window).
        var viewModel = new LoadOfflineNetworkStateViewModel(service, devices, new LogAnalyticsService(),
            Fake<IAppSettingsService>.Create().Object, file);
        viewModel.LoadDevices(new NetworkStateData(preview, file));

        var dialog = new LoadOfflineNetworkStateDialog { DataContext = viewModel };
        dialog.Show();
        Dispatcher.UIThread.RunJobs();
        dialog.UpdateLayout();

        Assert.Contains("Front of house", dialog.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text));
        dialog.Close();
    }

    /// <summary>
    /// The reset-configuration question (a check-box content, as the devices tab builds it)
    /// shows its message above the check box.
    /// </summary>
    [AvaloniaFact]
    public void J16_CheckBoxDialog_ShowsItsMessageAndCheckBox()
    {
        var viewModel = new NavigliDialogViewModel(Fake<INavigliDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object)
        {
            Content = new global::ViewModels.DialogsAndWindows.Content.NavigliDialogCheckBoxContent
            {
                Message = Resources.DevicesTab_ResetConfigurationDialog_Content,
                CheckBoxText = Resources.DevicesTab_ResetConfigurationDialog_ResetName,
                IsCheckBoxEnabled = true
            }
        };
        var dialog = new NavigliDialog { DataContext = viewModel };
        dialog.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.Contains(Resources.DevicesTab_ResetConfigurationDialog_Content, dialog.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text));
        Assert.Single(dialog.GetVisualDescendants().OfType<CheckBox>());
        dialog.Close();
    }

    /// <summary>
    /// A failed upgrade shows its error under the device, also when the failed call ends before
    /// the report of its error step comes through (as when the error status comes with that step).
    /// </summary>
    [AvaloniaFact]
    public async Task J15_FirmwareUpgradeDialog_AFailedUpgradeShowsItsError()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var box = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            // The program's device, whose upgrade reports its store error and fails at once, as the
            // gRPC adapter gives it then.
            var device = Fake<IDevice>.Create();
            device.Returns = (method, args) =>
            {
                if (method.Name != nameof(IDevice.FirmwareUpgrade))
                    return method.Invoke(box, args);
                ((IProgress<FirmwareUpdateProgressData>)args[1]!).Report(new FirmwareUpdateProgressData(FirmwareUpdateProgressState.StoreError, 0));
                return Task.FromException(new CommunicationException("Exception was thrown by handler.", new Exception()));
            };
            var factory = new FirmwareUpgradeDialogViewModelFactory(new LocalizationService(), new LogAnalyticsService(),
                chain.PendingOperations, Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
                Fake<INativeSystemFunctionsService>.Create().Object);
            var viewModel = factory.Create(Fake<IFirmwareUpgradeDialogService>.Create().Object,
                [new ObservableDevice(device.Object)], "firmware.bin", new byte[1000]);
            var dialog = new FirmwareUpgradeDialog { DataContext = viewModel };
            dialog.Show();

            await ((FirmwareUpgradeDialogViewModel)viewModel).StartCommand.ExecuteAsync(null);
            Dispatcher.UIThread.RunJobs();

            var error = dialog.GetVisualDescendants().OfType<TextBlock>().Single(text => text.Name == "TextBlock_ErrorText");
            Assert.Equal(Resources.Dialog_FirmwareUpdate_GeneralErrorMessage, error.Text);
            dialog.Close();
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }
}
