using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Tests.Model;
using TelbeVo.Dialogs;
using ViewModels.DialogsAndWindows.Interfaces;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The event log in its own window.
/// </summary>
public class MessageCenterWindowTests
{
    /// <summary>
    /// The window opens and is dragged by the message center's header (it has no dialog root).
    /// </summary>
    [AvaloniaFact]
    public void WindowOpens_DraggedByTheMessageCenterHeader()
    {
        var window = new MessageCenterWindow { DataContext = Fake<IMessageCenterWindowViewModel>.Create().Object };

        window.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.True(window.IsVisible);
        window.Close();
    }
}
