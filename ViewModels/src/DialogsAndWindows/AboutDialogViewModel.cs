using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

/// <summary>
/// View model backing the about dialog.
/// </summary>
public partial class AboutDialogViewModel : ObservableObject, IAboutDialogViewModel
{
    #region Private static fields

    private static readonly string _licensesAndCreditsKey = "AboutDialog_LicensesAndCredits";
    private static readonly string _aboutAppKey = "AboutDialog_AboutApp";
    private static readonly string _appNameKey = "AppName";
    private static readonly string _appLicenseKey = "AboutDialog_AppLicense";
    private static readonly string _thirdPartyLicensesKey;

    #endregion

    #region Private readonly fields

    private readonly IGenericDialogService<IAboutDialogViewModel> _aboutDialogService;
    private readonly ILocalizationService _localizationService;
    private readonly IProcessLaunchService _processLaunchService;
    private readonly ObservableCollection<AboutDialogLinkItem> _licenseLinkItems;

    #endregion

    /// <summary>
    /// Opens on the about page; the licence list holds the program's licence agreement, which
    /// ships beside the program (docs/EULA.html).
    /// </summary>
    public AboutDialogViewModel(IGenericDialogService<IAboutDialogViewModel> aboutDialogService,
        ILocalizationService localizationService, IProcessLaunchService processLaunchService)
    {
        _aboutDialogService = aboutDialogService;
        _localizationService = localizationService;
        _processLaunchService = processLaunchService;
        _licenseLinkItems =
        [
            new AboutDialogLinkItem(localizationService.RetrieveLocalizedRawString(_appLicenseKey),
                System.IO.Path.Join(Model.Consts.ResourcesDir, "docs", "EULA.html"))
        ];
        _state = AboutPageState.About;
        HandleButtonText();
    }

    #region Observable properties

    /// <summary>
    /// Gets or sets currently displayed page state.
    /// </summary>
    [ObservableProperty]
    private AboutPageState _state;

    /// <summary>
    /// Gets or sets navigation button text.
    /// </summary>
    [ObservableProperty]
    private string _navigationButtonText;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets the license link items.
    /// </summary>
    public ObservableCollection<AboutDialogLinkItem> LicenseLinkItems => _licenseLinkItems;

    #endregion

    #region Relay commands

    /// <summary>
    /// Gets command for closing the window.
    /// </summary>
    [RelayCommand]
    private void Close()
    {
        _aboutDialogService.CloseDialog();
    }

    /// <summary>
    /// Gets command for navigating to the next page.
    /// </summary>
    [RelayCommand]
    private void NextPage()
    {
        // Toggles between the two pages. Any state other than Info or Credits moves to Credits, so
        // the first press from an unexpected state still lands on a known page.
        State = State switch
        {
            AboutPageState.About => AboutPageState.Credits,
            AboutPageState.Credits => AboutPageState.About,
            _ => AboutPageState.Credits
        };

        // This must run after State is assigned, because the button text is worked out from the
        // new page.
        HandleButtonText();
    }

    /// <summary>
    /// Gets command for opening a specific URI.
    /// </summary>
    [RelayCommand]
    private void LinkInvoked(AboutDialogLinkItem clickedLicenseItem)
    {
        var uri = clickedLicenseItem.Uri;
        // A link with a null address is ignored, so nothing is launched for it.
        if (uri is null)
        {
            return;
        }

        // Opening the link is handed to the launch service, which uses an external handler rather
        // than the dialog.
        _processLaunchService.Open(uri);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Updates the navigation button text according to the current page state.
    /// </summary>
    private void HandleButtonText()
    {
        // The button names the page it will switch to, not the current one. On Info it offers the
        // licences and credits text, and on Credits it offers the about text.
        NavigationButtonText = State switch
        {
            AboutPageState.About => _localizationService.RetrieveLocalizedRawString(_licensesAndCreditsKey),
            AboutPageState.Credits => _localizationService.ResolveLocalization(
                _aboutAppKey,
                new object[] { _localizationService.RetrieveLocalizedRawString(_appNameKey) })
        };
    }

    #endregion
}
