using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Controller;
using Model.Import;
using Model.SamplingRate;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Import;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Properties;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// J7 from the import dialog's window, over the program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ImportDialogViewTests
{
    /// <summary>
    /// A file of two saved devices over two other present devices: the dialog lists both sides,
    /// auto-match draws a line for each match and Apply gives the present devices the saved names.
    /// </summary>
    [AvaloniaFact]
    public async Task J7_ImportDialog_ShowsBothSides_DrawsTheMatches_AndApplyRenamesTheDevices()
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

            var texts = dialog.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
            Assert.Contains("Front of house", texts);
            Assert.Contains("Monitor", texts);
            Assert.All(present, device => Assert.Contains(device.Name, texts));
            var map = dialog.GetVisualDescendants().OfType<NavigliMap>().Single();
            Assert.Equal(2, map.GetVisualDescendants().OfType<MappingLine>().Count(line => !line.Classes.Contains("PendingLine")));

            dialog.GetVisualDescendants().OfType<Button>().First(button => Equals(button.Content, Resources.ImportDialog_Apply))
                .Command!.Execute(null);
            dialog.Close();
            await ProgramChain.Until(() => present.All(device => chain.Devices.GetDevice(device.EntityId)?.Name is "Front of house" or "Monitor"));
            Assert.True(viewModel.IsApplied);
        }
        finally
        {
            await Task.Run(chain.Dispose);
        }
    }
}
