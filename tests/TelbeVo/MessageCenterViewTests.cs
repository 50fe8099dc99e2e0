using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Communication.Interfaces.MessageCenter;
using Model;
using Model.Controller;
using Model.MessageCenter;
using Model.StreamConnections;
using Tests.Model;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.MessageCenter;
using ViewModels.MessageCenter;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The event log (J31): a message that the message center service reports shows as a row of the
/// docked message center, and its clear button empties the log.
/// </summary>
public class MessageCenterViewTests
{
    [AvaloniaFact]
    public void MessageShowsAsARow_AndTheClearButtonEmptiesTheLog()
    {
        var (messageCenterService, viewModel, view, window) = ShowMessageCenter();

        messageCenterService.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), DateTimeOffset.Now, NotificationType.General, NotificationLogLevel.Warning, new HashSet<Guid>())));
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        string message = Assert.Single(viewModel.Logs).Message;
        Assert.Contains(message, Texts(view));

        var clear = view.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Name == "Button_Clear");
        clear.Focus();
        window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        Assert.Empty(viewModel.Logs);
        Assert.DoesNotContain(message, Texts(view));
        Assert.Single(messageCenterService.CallsTo(nameof(IMessageCenterService.ClearMessages)));
    }

    /// <summary>
    /// With the filters shown, the level filter keeps the rows whose level it names and hides the
    /// others, as its value changes.
    /// </summary>
    [AvaloniaFact]
    public void LevelFilter_HidesTheRowsOfOtherLevels()
    {
        var (messageCenterService, viewModel, view, window) = ShowMessageCenter();
        messageCenterService.Raise("MessageReceived", new MessageCenterMessageReceivedEventArgs(
            new LogMessage(Guid.NewGuid(), DateTimeOffset.Now, NotificationType.General, NotificationLogLevel.Warning, new HashSet<Guid>())));
        string message = Assert.Single(viewModel.Logs).Message;

        viewModel.IsFiltering = true;
        viewModel.LevelFilter = "error";
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Assert.DoesNotContain(message, Texts(view));

        viewModel.LevelFilter = "warn";
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Assert.Contains(message, Texts(view));
    }

    private static (Fake<IMessageCenterService>, MessageCenterViewModel, MessageCenter, Window) ShowMessageCenter()
    {
        var localization = Fake<ILocalizationService>.Create();
        localization.Returns = (method, args) =>
            method.Name == nameof(ILocalizationService.ResolveEventLogMessageLocalization) ? $"Device {args[0]} went offline" : null;
        var dispatcher = Fake<IDispatcherService>.Create();
        dispatcher.Returns = (method, args) =>
        {
            if (method.Name == nameof(IDispatcherService.EnqueueOnUiThread))
                ((Action)args[0]!).Invoke();
            return null;
        };
        var messageCenterService = Fake<IMessageCenterService>.Create();
        messageCenterService.Returns = (method, _) => method.Name == "get_Messages" ? new List<LogMessage>() : null;
        var devices = Fake<IDevicesService>.Create().Object;
        var eventLog = new EventLogMessagesService(messageCenterService.Object, localization.Object, devices, dispatcher.Object);
        var viewModel = new MessageCenterViewModel(devices, Fake<IMessageCenterDisplayService>.Create().Object, eventLog,
            Fake<IFilePickerDialogService>.Create().Object, Fake<INavigationService>.Create().Object,
            Fake<IStreamConnectionsService>.Create().Object, Fake<INavigliDialogService>.Create().Object, dispatcher.Object,
            Fake<IExportLocalLogsViewModel>.Create().Object);

        var view = new MessageCenter { ViewModel = viewModel };
        var window = new Window { Content = view, Width = 1000, Height = 400 };
        window.Show();
        return (messageCenterService, viewModel, view, window);
    }

    private static List<string?> Texts(Control view) =>
        view.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
}
