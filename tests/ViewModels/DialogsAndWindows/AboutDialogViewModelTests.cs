/*
 * Checks the about dialog's view model with fakes only. The fake localization returns each key
 * unchanged, so the navigation button text is compared with resource keys. The fake launcher and
 * dialog service record the licence path opened and the close request.
 */
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// The about dialog's view model.
/// </summary>
public class AboutDialogViewModelTests
{
    [Fact]
    public void J35_AboutDialog_SwitchesBetweenItsPagesAndOpensTheLicenceThatShipsWithTheProgram()
    {
        var localization = Fake<ILocalizationService>.Create();
        // Calls that return a string echo their first argument, the key.
        localization.Returns = (method, args) => method.ReturnType == typeof(string) ? args[0] : null;
        var launcher = Fake<IProcessLaunchService>.Create();
        var dialog = Fake<IGenericDialogService<IAboutDialogViewModel>>.Create();
        var viewModel = new AboutDialogViewModel(dialog.Object, localization.Object, launcher.Object);
        Assert.Equal("AboutDialog_LicensesAndCredits", viewModel.NavigationButtonText);

        // Moving to the next page swaps the button's text to the key of the other page.
        viewModel.NextPageCommand.Execute(null);
        Assert.Equal("AboutDialog_AboutApp", viewModel.NavigationButtonText);
        viewModel.LinkInvokedCommand.Execute(Assert.Single(viewModel.LicenseLinkItems));
        viewModel.CloseCommand.Execute(null);

        var licence = (string)Assert.Single(launcher.CallsTo(nameof(IProcessLaunchService.Open)))[0]!;
        // The path handed to Open must name an existing file; the path itself is the failure
        // message.
        Assert.True(File.Exists(licence), licence);
        Assert.Single(dialog.CallsTo(nameof(IGenericDialogService<IAboutDialogViewModel>.CloseDialog)));
    }
}
