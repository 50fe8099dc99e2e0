using System.Collections.Generic;
using System.Linq;
using Communication.Dto.Controller;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Media;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.SamplingRate;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Import;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Properties;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.Import;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// Loading a saved state onto the present devices from the import dialog's window, over the program
/// chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ImportDialogViewTests
{
    /// <summary>
    /// A saved state of the present devices: each match's line runs from its saved device's row to
    /// its present device's row, both ends at the rows' middle height.
    /// </summary>
    [AvaloniaFact]
    public async Task J7_ImportDialog_DrawsEachMatchFromItsSavedRowToItsTargetRow()
    {
        var file = Path.GetTempFileName();
        var (chain, preview) = await Task.Run(async () =>
        {
            var chain = await ProgramChain.StartOffline();
            await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
            await chain.Controller.ExportNetworkState(file, false);
            return (chain, await chain.Controller.PreloadNetworkState(file));
        });
        try
        {
            var (_, dialog) = await ShowDialog(chain, preview, file);

            var lines = dialog.GetVisualDescendants().OfType<MappingLine>().ToList();
            Assert.Equal(2, lines.Count);
            foreach (var line in lines)
            {
                var curve = ((PathGeometry)line.Data!).Figures![0];
                var start = line.TranslatePoint(curve.StartPoint, line.Origin!)!.Value;
                var end = line.TranslatePoint(((BezierSegment)curve.Segments![0]).Point3, line.Target!)!.Value;
                Assert.InRange(start.X, 0, line.Origin!.Bounds.Width);
                Assert.Equal(line.Origin.Bounds.Height / 2, start.Y, 1d);
                Assert.InRange(end.X, 0, line.Target!.Bounds.Width);
                Assert.Equal(line.Target.Bounds.Height / 2, end.Y, 1d);
            }
            dialog.Close();
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// A file of two saved devices over two other present devices: the dialog lists both sides,
    /// auto-match draws a line for each match, "Match all" and a saved device dropped on a present
    /// device's row (which matches the two) leave no row marked with a warning, and Apply gives that
    /// device the saved name.
    /// </summary>
    [AvaloniaFact]
    public async Task J7_ImportDialog_ShowsBothSides_DrawsTheMatches_DropMatches_AndApplyRenames()
    {
        var file = Path.GetTempFileName();
        var (chain, present, preview) = await Task.Run(async () =>
        {
            var chain = await ProgramChain.StartOffline();
            var saved = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
            await saved[0].ChangeName("Front of house");
            await saved[1].ChangeName("Monitor");
            await ProgramChain.Until(() => chain.Devices.GetDevices().Count(d => d.Name is "Front of house" or "Monitor") == 2);
            await chain.Controller.ExportNetworkState(file, false);
            await chain.Devices.UnloadAllVirtualEntities();
            var present = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Other", 2);
            return (chain, present, await chain.Controller.PreloadNetworkState(file));
        });
        try
        {
            var (viewModel, dialog) = await ShowDialog(chain, preview, file);

            var texts = dialog.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
            Assert.Contains("Front of house", texts);
            Assert.Contains("Monitor", texts);
            Assert.All(present, device => Assert.Contains(device.Name, texts));
            var map = dialog.GetVisualDescendants().OfType<NavigliMap>().Single();
            Assert.Equal(2, map.GetVisualDescendants().OfType<MappingLine>().Count(line => !line.Classes.Contains("PendingLine")));
            // Matched to devices of their own type, no present device is labelled of another type.
            Assert.DoesNotContain(dialog.GetVisualDescendants().OfType<TextBlock>(), text => text.Classes.Contains("DifferentDeviceTypeLabel") && text.IsEffectivelyVisible);
            // Nor is any row marked with a warning once matched again with "Match all", or by a drop.
            void AssertNoWarningMark() => Assert.DoesNotContain(dialog.GetVisualDescendants().OfType<Border>(),
                icon => icon.Classes.Contains("ErrorIcon") && icon.Classes.Contains("isWarning"));
            viewModel.ClearMatchesCommand.Execute(null);
            dialog.GetVisualDescendants().OfType<Button>().First(button => Equals(button.Content, Resources.ImportDialog_MatchAll))
                .Command!.Execute(null);
            Assert.Equal(2, viewModel.Matchings.Count);
            AssertNoWarningMark();

            // Cleared, then "Monitor" dragged from its row onto the first present device's row: the
            // drag area is told the drag started as the row's emitter tells it, and the drag data is
            // dropped on the row (the platform's drag loop does not run headless).
            viewModel.ClearMatchesCommand.Execute(null);
            var monitor = viewModel.OriginItems.Single(device => device.Name == "Monitor");
            var emitter = dialog.GetVisualDescendants().OfType<DragEmitter>().Single(item => item.DragData == monitor);
            dialog.GetVisualDescendants().OfType<DragArea>().Single().NotifyDragStarted(emitter);
            var row = dialog.GetVisualDescendants().OfType<DragReceiver>()
                .Single(item => item.DataContext is TargetDevice target && target.Id.Equals(present[0].EntityId));
            var point = row.TranslatePoint(new Point(20, row.Bounds.Height / 2), dialog)!.Value;
            var data = NavigliDragDrop.CreateDataTransfer(monitor);
            dialog.DragDrop(point, RawDragEventType.DragEnter, data, DragDropEffects.Move);
            dialog.DragDrop(point, RawDragEventType.Drop, data, DragDropEffects.Move);
            Assert.Same(monitor, viewModel.Matchings.Single().SavedDevice);
            AssertNoWarningMark();

            dialog.GetVisualDescendants().OfType<Button>().First(button => Equals(button.Content, Resources.ImportDialog_Apply))
                .Command!.Execute(null);
            dialog.Close();
            await ProgramChain.Until(() => chain.Devices.GetDevice(present[0].EntityId)?.Name == "Monitor");
            Assert.Equal(present[1].Name, chain.Devices.GetDevice(present[1].EntityId)!.Name);
            Assert.True(viewModel.IsApplied);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The import dialog over the chain's devices with the preview of the saved file, shown and laid
    /// out as the program opens it.
    /// </summary>
    private static async Task<(ImportDialogViewModel, ImportDialog)> ShowDialog(ProgramChain chain, List<PreloadEntityDto> preview, string file)
    {
        var viewModel = new ImportDialogViewModel(Fake<IImportDialogService>.Create().Object, chain.Devices,
            Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<ISamplingRateService>.Create().Object, new LogAnalyticsService(), chain.Controller,
            Fake<INetworkInterfaceStatusViewModel>.Create().Object);
        await viewModel.SetData(new DeviceImportData(preview, file));
        var dialog = new ImportDialog { DataContext = viewModel };
        dialog.Show();
        for (var pass = 0; pass < 3; pass++)
        {
            dialog.UpdateLayout();
            Dispatcher.UIThread.RunJobs();
        }
        return (viewModel, dialog);
    }
}
