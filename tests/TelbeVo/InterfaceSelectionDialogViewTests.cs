/*
 * Tests of the interface selection dialog and its view model, both built by CreateViewModel over
 * fakes whose Returns delegates answer property getters by method name. The first test renders the
 * dialog headless and reads its visible text blocks. It then changes selections on the view model
 * and routes Avalonia's logger to a sink to catch binding warnings. The second test needs no view:
 * it raises the interface service's collection-change event twice and checks that a primary
 * interface that has left stays cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Logging;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model;
using Model.NetworkInterfaces;
using TelbeVo.Dialogs;
using TelbeVo.Properties;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The interface selection dialog shows the interfaces that the network services list, with the
/// chosen one's name and address under the primary header; the secondary chosen leaves the primary list.
/// </summary>
public class InterfaceSelectionDialogViewTests
{
    [AvaloniaFact]
    public void ShowsTheListedInterface_WithItsNameAndAddress()
    {
        // Only eth0 carries an address, so the address text can only come from the chosen primary
        // interface.
        var eth0 = new NetworkInterface("eth0", "Wired", default, "eth0", true, true, new List<IPAddress> { IPAddress.Parse("192.0.2.2") });
        var eth1 = new NetworkInterface("eth1", "Wired", default, "eth1", true, true, new List<IPAddress>());
        // NotSelected heads the list as the service lists it; the fake is discarded because this
        // test raises no service events.
        var viewModel = CreateViewModel(eth0, () => [NetworkInterface.NotSelected, eth0, eth1], out _);
        var dialog = new InterfaceSelectionDialog { DataContext = viewModel };
        dialog.Show();
        // Runs the queued binding and layout jobs, so the visual tree is filled before it is read.
        Dispatcher.UIThread.RunJobs();

        // Only effectively visible text blocks count, so text in hidden parts of the templates
        // cannot satisfy the checks below.
        var texts = dialog.GetVisualDescendants().OfType<TextBlock>().Where(text => text.IsEffectivelyVisible).Select(text => text.Text).ToList();
        Assert.Contains(Resources.NetworkInterfacesDialog_PrimaryInterfaceHeader, texts);
        Assert.Contains("eth0", texts);
        Assert.Contains("192.0.2.2", texts);

        // The interface chosen as secondary leaves the primary list.
        viewModel.SelectedSecondaryInterface = viewModel.AvailableSecondaryInterfaces.Single(i => i.Id == "eth1");
        // The view model is read directly here, so this checks the list filtering without relying
        // on the view.
        Assert.DoesNotContain(viewModel.AvailablePrimaryInterfaces, i => i.Id == "eth1");

        // A selection that an interface update cleared (null) logs no binding warning.
        var bindingErrors = new DevicesMainTabTests.BindingErrorSink();
        // Logger.Sink is static, so the sink is set only around the one assignment and reset in
        // the finally block even if the assignment throws.
        Logger.Sink = bindingErrors;
        try
        {
            // Null is what the view model holds after an update takes away the chosen interface,
            // as the next test shows.
            viewModel.SelectedPrimaryInterface = null;
            Dispatcher.UIThread.RunJobs();
        }
        finally
        {
            Logger.Sink = null;
        }
        // Checked after the sink is reset, so a failed assert leaves no test sink installed.
        Assert.Empty(bindingErrors.Messages);
        dialog.Close();
    }

    /// <summary>
    /// A plain Fact, not AvaloniaFact: no control is created, so the test needs no headless UI
    /// session.
    /// </summary>
    [Fact]
    public void AChosenInterfaceThatLeavesClearsTheSelection_AndTheNextChangeKeepsItCleared()
    {
        var eth0 = new NetworkInterface("eth0", "Wired", default, "eth0", true, true, new List<IPAddress>());
        var eth1 = new NetworkInterface("eth1", "Wired", default, "eth1", true, true, new List<IPAddress>());
        var available = new List<INetworkInterface> { NetworkInterface.NotSelected, eth0, eth1 };
        // The fake's getter calls the lambda each time, and the lambda reads the captured
        // variable, so reassigning available below changes what the service reports.
        var viewModel = CreateViewModel(eth0, () => available, out var interfaces);

        available = [NetworkInterface.NotSelected, eth1];
        // The event is raised by name with a list that no longer holds eth0, the chosen primary,
        // so the selection must fall to null.
        interfaces.Raise("InterfaceCollectionChanged", new NetworkInterfaceCollectionChangedEventArgs(available));
        Assert.Null(viewModel.SelectedPrimaryInterface);

        // A second, identical update must not bring a selection back, and eth1 must still be
        // offered.
        interfaces.Raise("InterfaceCollectionChanged", new NetworkInterfaceCollectionChangedEventArgs(available));
        Assert.Null(viewModel.SelectedPrimaryInterface);
        Assert.Contains(viewModel.AvailablePrimaryInterfaces, i => i.Id == "eth1");
    }

    /// <summary>
    /// The dialog's view model over services that list what <paramref name="available"/> gives and
    /// have <paramref name="primary"/> chosen as primary, with no secondary.
    /// </summary>
    private static InterfaceSelectionDialogViewModel CreateViewModel(INetworkInterface primary, Func<List<INetworkInterface>> available,
        out Fake<INetworkInterfaceService> interfaces)
    {
        var interfaceService = Fake<INetworkInterfaceService>.Create();
        // Property getters reach the fake as their accessor methods, hence the get_ prefix; every
        // other member answers null.
        interfaceService.Returns = (method, _) => method.Name == "get_AvailableInterfaces" ? available() : null;
        var networkState = Fake<INetworkStateService>.Create();
        // The primary getter returns the interface passed in and the secondary getter returns
        // NotSelected, which gives the dialog a chosen primary and no secondary.
        networkState.Returns = (method, _) => method.Name switch
        {
            "get_PrimaryInterface" => primary,
            "get_SecondaryInterface" => NetworkInterface.NotSelected,
            _ => null,
        };
        // The out parameter returns the service fake itself, not its object, so a test can raise
        // its events.
        interfaces = interfaceService;
        return new InterfaceSelectionDialogViewModel(networkState.Object,
            Fake<IGenericDialogService<InterfaceSelectionDialogViewModel>>.Create().Object, interfaceService.Object);
    }
}
