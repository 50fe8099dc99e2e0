/*
 * A headless test of the network interface status bar builds NetworkInterfaceStatusViewModel over
 * fakes and shows the NetworkInterfaceStatus control bound to it. It checks that the primary
 * interface's name is rendered, and that pressing Enter on the primary interface's button calls
 * the selection dialog service exactly once. The network state fake is the only source of
 * interface data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Controller;
using Model.NetworkInterfaces;
using Tests.Model;
using TelbeVo.Controls.Common;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// Choosing the network interfaces starts at the status bar: it names the primary interface,
/// and its button opens the interface selection dialog.
/// </summary>
public class NetworkInterfaceStatusViewTests
{
    [AvaloniaFact]
    public void ShowsThePrimaryInterface_AndItsButtonOpensTheSelectionDialog()
    {
        var networkState = Fake<INetworkStateService>.Create();
        // "eth0" is passed in two places, so the text check below holds whichever of the two the
        // view shows.
        var primary = new NetworkInterface("eth0", "Wired", default, "eth0", true, true, new List<IPAddress>());
        // Property reads reach the fake as accessor methods, so they are matched by their get_
        // names. The secondary interface is NotSelected, and anything else is null.
        networkState.Returns = (method, _) => method.Name switch
        {
            "get_PrimaryInterface" => primary,
            "get_SecondaryInterface" => NetworkInterface.NotSelected,
            _ => null,
        };
        var selectionDialog = Fake<IGenericDialogService<InterfaceSelectionDialogViewModel>>.Create();
        var viewModel = new NetworkInterfaceStatusViewModel(Fake<IAppSettingsService>.Create().Object,
            Fake<IFilteredDevicesService>.Create().Object, networkState.Object, Fake<IMainAppStateService>.Create().Object,
            selectionDialog.Object, Fake<IGenericDialogService<IMissingRedundantControlDialogViewModel>>.Create().Object);
        // This view binds through DataContext rather than a ViewModel property.
        var status = new NetworkInterfaceStatus { DataContext = viewModel };
        var window = new Window { Content = status, Width = 800, Height = 60 };
        window.Show();

        Assert.Contains("eth0", status.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text));

        var primaryButton = status.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Name == "InterfaceSelectionButton_Primary");
        // Focus plus Enter exercises the button's key handling and its command binding, not the
        // command alone.
        primaryButton.Focus();
        window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);
        Dispatcher.UIThread.RunJobs();

        // No dialog is shown. The check is only that the fake received exactly one ShowDialog
        // call.
        Assert.Single(selectionDialog.CallsTo("ShowDialog"));
    }
}
