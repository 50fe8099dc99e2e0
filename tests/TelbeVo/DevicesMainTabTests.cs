using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Logging;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.SamplingRate;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using Tests.ViewModels.Devices;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Devices;
using ViewModels.Devices;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The devices tab over the program chain in offline mode (controller service, gRPC adapters,
/// model services), with its view model as the program makes it.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DevicesMainTabTests
{
    /// <summary>
    /// The tab's view model over the chain's services, the others faked; a faked dispatcher runs
    /// nothing that the view model queues on the UI thread.
    /// </summary>
    internal static DevicesMainTabViewModel CreateViewModel(ProgramChain chain, IDispatcherService? dispatcher = null,
        IGenericDialogService<IEntityModelPickerDialogViewModel>? picker = null, IAnalyticsService? analytics = null) =>
        new("MainTabItem_Devices", chain.Devices,
            Fake<ISamplingRateService>.Create().Object, Fake<IAppSettingsService>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, Fake<ITeachingTipsService>.Create().Object,
            dispatcher ?? Fake<IDispatcherService>.Create().Object, Fake<IFilePickerDialogService>.Create().Object,
            Fake<IFirmwareUpgradeDialogService>.Create().Object,
            picker ?? Fake<IGenericDialogService<IEntityModelPickerDialogViewModel>>.Create().Object, analytics ?? new LogAnalyticsService(),
            Fake<INavigliDialogService>.Create().Object, chain.Controller, Fake<ILocalizationService>.Create().Object);

    /// <summary>
    /// Renaming from the tab: a virtual device shows in the table with its name, and a name typed into
    /// its name cell and confirmed with Enter renames the device in the model.
    /// </summary>
    [AvaloniaFact]
    public async Task VirtualDeviceShows_AndRenamingItInTheTableRenamesTheDevice()
    {
        // The chain runs and stops off the UI thread, as the program's services do.
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var device = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var viewModel = CreateViewModel(chain);
            var tab = new DevicesMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            var bindingErrors = new BindingErrorSink();
            Logger.Sink = bindingErrors;
            try
            {
                window.Show();
            }
            finally
            {
                Logger.Sink = null;
            }
            // The table's column headers bind against their column, not the tab's view model.
            Assert.Empty(bindingErrors.Messages);

            var nameCell = tab.GetVisualDescendants().OfType<EnterEscTextBox>().Single(box => box.Name == "TextBox_DeviceName");
            Assert.Equal(device.Name, nameCell.Text);

            nameCell.Focus();
            nameCell.Text = "Stage left";
            window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);

            await Task.Run(() => ProgramChain.Until(() => chain.Devices.GetDevices().Single().Name == "Stage left"));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Removing virtual devices from the tab: with two rows selected in the table, removing from
    /// one row's menu removes both; Ctrl+A in a name cell stays with the text and opens no
    /// entity-model picker (the add-virtual-devices shortcut).
    /// </summary>
    [AvaloniaFact]
    public async Task TwoSelectedRows_RemoveRemovesBoth_AndCtrlAInTheNameCellOpensNoPicker()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 3));
            var picker = Fake<IGenericDialogService<IEntityModelPickerDialogViewModel>>.Create();
            var viewModel = CreateViewModel(chain, picker: picker.Object);
            var tab = new DevicesMainTab { DataContext = viewModel };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();

            tab.GetVisualDescendants().OfType<EnterEscTextBox>().First().Focus();
            window.KeyPressQwerty(PhysicalKey.A, RawInputModifiers.Control);
            Assert.Empty(picker.CallsTo(nameof(IGenericDialogService<IEntityModelPickerDialogViewModel>.ShowDialog)));

            var table = tab.GetVisualDescendants().OfType<global::TelbeVo.Controls.Common.DataTable.DataTable>().Single();
            table.SelectedItems.Add(viewModel.Devices[0]);
            table.SelectedItems.Add(viewModel.Devices[1]);
            var kept = viewModel.Devices[2].EntityId;
            await viewModel.UnloadEntityCommand.ExecuteAsync(viewModel.Devices[1]);

            await Task.Run(() => ProgramChain.Until(() => chain.Devices.GetDevices().Count == 1));
            Assert.Equal(kept, chain.Devices.GetDevices().Single().EntityId);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// In a narrow window the configuration column stops at its minimum width; the other star
    /// columns give up that space, so the columns together fill the table exactly.
    /// </summary>
    [AvaloniaFact]
    public async Task NarrowWindow_TheColumnsTogetherFillTheTable()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var tab = new DevicesMainTab { DataContext = CreateViewModel(chain) };
            new Window { Content = tab, Width = 700, Height = 800 }.Show();
            var table = tab.GetVisualDescendants().OfType<global::TelbeVo.Controls.Common.DataTable.DataTable>().Single();

            Assert.Equal(table.Bounds.Width, table.ColumnsWidth.Sum(), 1d);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// Ctrl+F shows the table's filter row and hides it again, and reports the hot key.
    /// </summary>
    [AvaloniaFact]
    public async Task CtrlFShowsAndHidesTheFilterRow()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var analytics = Fake<IAnalyticsService>.Create();
            var tab = new DevicesMainTab { DataContext = CreateViewModel(chain, analytics: analytics.Object) };
            var window = new Window { Content = tab, Width = 1200, Height = 800 };
            window.Show();
            var table = tab.GetVisualDescendants().OfType<global::TelbeVo.Controls.Common.DataTable.DataTable>().Single();

            window.KeyPressQwerty(PhysicalKey.F, RawInputModifiers.Control);
            Assert.True(table.ShowFilters);
            window.KeyPressQwerty(PhysicalKey.F, RawInputModifiers.Control);
            Assert.False(table.ShowFilters);
            Assert.Equal([[HotkeyAction.Devices_Filter, true], [HotkeyAction.Devices_Filter, true]],
                analytics.CallsTo(nameof(IAnalyticsService.ReportHotkeyInteraction)));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The global sampling rate chosen in the tab is kept in the settings: the tab of the next start
    /// over those settings shows it in its box.
    /// </summary>
    [AvaloniaFact]
    public async Task GlobalSamplingRateChosen_IsShownAgainAfterARestart()
    {
        new AppSettingsFileService().RemoveSettingsFile();
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1));
            var settings = new AppSettingsService(new AppSettingsFileService(), Fake<IWindowPositionService>.Create().Object);
            var first = DevicesMainTabViewModelTests.CreateTab(chain, new SamplingRateService(settings, chain.Controller, chain.StreamInfo, chain.StreamConnections));
            await first.SetGlobalSamplingRateCommand.ExecuteAsync(Freq.Freq96K);
            await settings.Persist();

            var restarted = new AppSettingsService(new AppSettingsFileService(), Fake<IWindowPositionService>.Create().Object);
            var tab = new DevicesMainTab { DataContext = DevicesMainTabViewModelTests.CreateTab(chain,
                new SamplingRateService(restarted, chain.Controller, chain.StreamInfo, chain.StreamConnections)) };
            new Window { Content = tab, Width = 1200, Height = 800 }.Show();

            var box = tab.GetVisualDescendants().OfType<NavigliDropDown>().Single(dropDown => dropDown.Name == "ComboBox_Global_Sampling_Rate");
            Assert.Equal(Freq.Freq96K, box.SelectedItem);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
            new AppSettingsFileService().RemoveSettingsFile();
        }
    }

    /// <summary>Collects Avalonia binding warnings (views open with none logged).</summary>
    internal sealed class BindingErrorSink : ILogSink
    {
        public List<string> Messages { get; } = new();

        public bool IsEnabled(LogEventLevel level, string area) => level >= LogEventLevel.Warning && area == LogArea.Binding;

        public void Log(LogEventLevel level, string area, object? source, string messageTemplate) =>
            Messages.Add(messageTemplate);

        public void Log(LogEventLevel level, string area, object? source, string messageTemplate, params object?[] propertyValues) =>
            Messages.Add(string.Join(" | ", propertyValues));
    }
}
