/*
 * Runs the message center's export view in a headless Avalonia window over an
 * ExportLocalLogsViewModel whose file picker, message center, controller and dispatcher are fakes.
 * The test ticks two of its check boxes, presses Enter on the export button and opens the
 * resulting zip. The fakes write small files where the services would write the event log and the
 * network dump, so only the bundle's entries are checked.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Controller;
using Model.MessageCenter;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.MessageCenter;
using TelbeVo.Services;
using ViewModels.MessageCenter;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The support bundle: the event log and the network dump ticked in the message center's
/// export view, then export, write a zip that holds both.
/// </summary>
public class ExportLocalLogsViewTests
{
    [AvaloniaFact]
    public void Export_WritesTheBundleWithTheTickedEventLogAndNetworkDump()
    {
        string bundle = Path.Combine(Path.GetTempPath(), $"bundle-{Guid.NewGuid():N}.zip");
        var filePicker = Fake<IFilePickerDialogService>.Create();
        // The save dialog answers the bundle path, so the export writes there.
        filePicker.Returns = (method, _) => method.Name == nameof(IFilePickerDialogService.ShowSaveDialog)
            ? System.Threading.Tasks.Task.FromResult<Uri?>(new Uri(bundle)) : null;
        var messageCenter = Fake<IMessageCenterService>.Create();
        messageCenter.Returns = (method, args) =>
        {
            // SaveMessages gets a Uri and ExportNetworkState a plain path; each fake writes a
            // small file there so the bundle has something to pack.
            if (method.Name == nameof(IMessageCenterService.SaveMessages))
                File.WriteAllText(((Uri)args[0]!).LocalPath, "Date,Level,Message");
            return null;
        };
        var controller = Fake<IControllerService>.Create();
        controller.Returns = (method, args) =>
        {
            if (method.Name == nameof(IControllerService.ExportNetworkState))
                File.WriteAllText((string)args[0]!, "{}");
            return null;
        };
        var dispatcher = Fake<IDispatcherService>.Create();
        dispatcher.Returns = (method, args) =>
        {
            // Queued work runs at once on the calling thread.
            if (method.Name == nameof(IDispatcherService.EnqueueOnUiThread))
                ((Action)args[0]!).Invoke();
            return null;
        };
        var viewModel = new ExportLocalLogsViewModel(filePicker.Object, new LocalLogsService(messageCenter.Object, controller.Object),
            Fake<INavigliDialogService>.Create().Object, dispatcher.Object);
        var view = new ExportLocalLogs { ViewModel = viewModel };
        var window = new Window { Content = view };
        window.Show();

        try
        {
            // The event log and the network dump; system information needs the program's own
            // application (its main window's screens).
            var boxes = view.GetVisualDescendants().OfType<NavigliCheckBox>().ToList();
            // Unticking export-all first, then every unnamed box, leaves only the two boxes ticked
            // next.
            boxes.Single(box => box.Name == "xe_ExportAllCheckBox").IsChecked = false;
            foreach (NavigliCheckBox box in boxes.Where(box => box.Name == null))
                box.IsChecked = false;
            // The boxes are picked by their position among the view's descendants, so reordering
            // the view's boxes changes what is exported.
            boxes[2].IsChecked = true;
            boxes[3].IsChecked = true;
            var export = view.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Command == viewModel.ExportLogsCommand);
            export.Focus();
            // Enter on the focused button runs its command, as a keyboard user would.
            window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);
            // Pumps the UI jobs for up to 200 rounds of 50 ms, about 10 seconds, until the command
            // has finished and the file exists.
            for (int i = 0; i < 200 && (viewModel.ExportLogsCommand.IsRunning || !File.Exists(bundle)); i++)
            {
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(50);
            }

            using ZipArchive zip = ZipFile.OpenRead(bundle);
            // The archive opened above is disposed when the try block ends, so the file is closed
            // before the finally deletes it.
            var names = zip.Entries.Select(entry => entry.FullName).ToList();
            Assert.Contains("EventLog.csv", names);
            Assert.Contains("NetworkDump.mmns", names);
            // Exactly two entries: nothing was packed for the unticked boxes.
            Assert.Equal(2, names.Count);
        }
        finally
        {
            File.Delete(bundle);
        }
    }
}
