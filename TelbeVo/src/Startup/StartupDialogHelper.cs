/*
 * Builds the view models for dialogs shown at startup: prompts for a missing VC redistributable or
 * Npcap, a missing BPF permission prompt, a generic error dialog and the EULA. Each builder fills
 * a private StartupNavigliDialogViewModel with localized resource text, content and button
 * commands. The caller supplies the command that ends the dialog, so this helper decides the
 * wording and layout while the caller decides what dismissal does. Of the builders shown, only the
 * EULA one is public; its accept path saves acceptance and then restarts the app.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using CommunityToolkit.Mvvm.Input;
using TelbeVo.Controls.Common;
using TelbeVo.Properties;
using TelbeVo.Services;
using TelbeVo.Utils;
using Model;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;

namespace TelbeVo.Startup;

public static class StartupDialogHelper
{
    /// <summary>
    /// The link is captured when the command is created, and each execution opens it through a new
    /// ProcessLaunchService instance.
    /// </summary>
    private static IRelayCommand CreateOpenLinkCommand(string link) => new RelayCommand(() => new ProcessLaunchService().Open(link));

    /// <summary>
    /// The same download URL resource goes both to the content and to the content's link command,
    /// so the shown address and the opened address come from one value.
    /// </summary>
    private static INavigliDialogViewModel CreateMissingVcRedistDialog(ICommand primaryCommand) =>
        new StartupNavigliDialogViewModel
        {
            Title = Resources.MissingVCRedist_DialogContentTitle,
            Content = new MissingLibDialogContent(
                Resources.MissingVCRedist_DialogContentDownloadUrl,
                Resources.MissingVCRedist_DialogContentText,
                Resources.MissingVCRedist_DialogContentDownloadText,
                CreateOpenLinkCommand(Resources.MissingVCRedist_DialogContentDownloadUrl)
            ),
            PrimaryButtonContent = Resources.MissingVCRedist_DialogContentButtonText,
            PrimaryButtonCommand = primaryCommand
        };
    
    /// <summary>
    /// The exception's Message becomes the whole body text. The cancel slot is used as a help
    /// button that opens the bug-report section of the user guide, and its hotkey is switched off,
    /// overriding the default of true.
    /// </summary>
    private static INavigliDialogViewModel CreateGenericErrorDialog(Exception ex, ICommand primaryCommand) =>
        new StartupNavigliDialogViewModel
        {
            Title = Resources.StartupDialog_GenericError_Title,
            Content = ex.Message,
            PrimaryButtonContent = Resources.Dialog_Ok,
            PrimaryButtonCommand = primaryCommand,
            // Help command
            CancelButtonContent = Resources.StartupExceptionDialog_OpenHelp,
            CancelButtonCommand = CreateOpenLinkCommand(UserGuideService.PathToSection(UserGuideSection.ReportBugSection)),
            CancelButtonHotkeyEnabled = false,
        };

    /// <summary>
    /// Same layout as the VC redistributable dialog, built from the Npcap resources instead.
    /// </summary>
    private static INavigliDialogViewModel CreateMissingNpcapDialog(ICommand primaryCommand) =>
        new StartupNavigliDialogViewModel
        {
            Title = Resources.MissingNpcap_DialogContentTitle,
            Content = new MissingLibDialogContent(
                Resources.MissingNpcap_DialogContentDownloadUrl,
                Resources.MissingNpcap_DialogContentText,
                Resources.MissingNpcap_DialogContentDownloadText,
                CreateOpenLinkCommand(Resources.MissingNpcap_DialogContentDownloadUrl)
            ),
            PrimaryButtonContent = Resources.MissingNpcap_DialogContentButtonText,
            PrimaryButtonCommand = primaryCommand
        };

    /// <summary>
    /// Here the primary button is the only button, and clicking it starts the BPF install and then
    /// closes the app through the caller's command.
    /// </summary>
    private static INavigliDialogViewModel CreateMissingBpfPermissionDialog(Func<ExceptionContext> exceptionContextGetter, ICommand closeAppAction) =>
        new StartupNavigliDialogViewModel
        {
            Title = Resources.MissingBPF_DialogContentTitle,
            Content = Resources.MissingBPF_DialogContent,
            PrimaryButtonContent = Resources.MissingBPF_DialogButtonText,
            PrimaryButtonCommand = new AsyncRelayCommand(async () =>
            {
                // The getter runs at click time, not at build time, so it sees whatever context
                // exists then. If it returns null, the null-conditional gives null and ??
                // substitutes a completed task. The returned task is discarded and not awaited, so
                // the app closes after the fixed 500 ms whether or not the install has finished.
                _ = exceptionContextGetter()?.BPFInstallAction() ?? Task.CompletedTask;
                // Wait a bit
                await Task.Delay(500);
                // Close the app
                closeAppAction.Execute(null);
            })
        };

    /// <summary>
    /// The EULA file is read synchronously while the dialog is built, so any exception from
    /// File.ReadAllText, such as a missing file, reaches the caller and no dialog is returned.
    /// </summary>
    public static INavigliDialogViewModel CreateEulaDialogVM(ICommand rejectCommand)
    {
        var pathToEulaHtml = Path.Join(Consts.ResourcesDir, "docs", "EULA.html");
        // The indexer with ! binds Foreground to the Gray6Brush dynamic resource, so the text
        // color follows resource changes instead of being fixed once.
        var eulaContent = new NavigliHtmlLabel
        {
            Text = File.ReadAllText(pathToEulaHtml),
            MaxWidth = 940,
            [!NavigliHtmlLabel.ForegroundProperty] = new DynamicResourceExtension("Gray6Brush")
        };
            
        // Setting MinHeight and MaxHeight both to 630 fixes the height, and Width equal to
        // MaxWidth at 1024 widens the dialog past the class defaults.
        return new StartupNavigliDialogViewModel
        {
            Title = Resources.EulaDialog_Title,
            Content = eulaContent,
            PrimaryButtonContent = Resources.EulaDialog_AcceptButton,
            PrimaryButtonCommand = new AsyncRelayCommand(async () =>
            {
                // Acceptance is awaited before the restart, so the new process can read the saved
                // acceptance.
                await EulaUtils.SaveEulaAccepted();

                // Restart so that everything gets (re)initalized correctly
                new AppLifecycleService().Restart();
            }),
            CancelButtonContent = Resources.EulaDialog_RejectButton,
            CancelButtonCommand = rejectCommand,
            Width = 1024,
            MaxWidth = 1024,
            MinHeight = 630,
            MaxHeight = 630
        };
    }

    /// <summary>
    /// Minimal INavigliDialogViewModel whose setters only assign fields and raise no change
    /// notification. The size properties can be set only in an object initializer, while the others
    /// stay writable afterwards.
    /// </summary>
    private sealed class StartupNavigliDialogViewModel : INavigliDialogViewModel
    {
        private object primaryButtonContent;
        private object secondaryButtonContent;
        private object cancelButtonContent;
        private object primaryButtonCommandParameter;
        private object secondaryButtonCommandParameter;
        private ICommand primaryButtonCommand;
        private ICommand secondaryButtonCommand;
        private ICommand cancelButtonCommand;
        /// <summary>
        /// Hotkeys and enabled flags start as true, so a builder has to turn off only what it does
        /// not want.
        /// </summary>
        private bool primaryButtonHotkeyEnabled = true;
        private bool secondaryButtonHotkeyEnabled = true;
        private bool cancelButtonHotkeyEnabled = true;
        private bool canBeClosedWithEscape;
        private object cancelButtonCommandParameter;
        private object icon;
        /// <summary>
        /// Default size when a builder sets nothing: width 500, max width 800, min height 0 and max
        /// height 900.
        /// </summary>
        private readonly double width = 500;
        private readonly double maxWidth = 800;
        private readonly double minHeight;
        private readonly double maxHeight = 900;
        private object title;
        private bool isPrimaryButtonEnabled = true;
        private bool isSecondaryButtonEnabled = true;
        private bool isCancelButtonEnabled = true;
        private object content;
        private bool canBeClosedByClickingOutside;

        public object PrimaryButtonContent { get => primaryButtonContent; set => primaryButtonContent = value; }
        public object SecondaryButtonContent { get => secondaryButtonContent; set => secondaryButtonContent = value; }
        public object CancelButtonContent { get => cancelButtonContent; set => cancelButtonContent = value; }
        public object PrimaryButtonCommandParameter { get => primaryButtonCommandParameter; set => primaryButtonCommandParameter = value; }
        public object SecondaryButtonCommandParameter { get => secondaryButtonCommandParameter; set => secondaryButtonCommandParameter = value; }
        public ICommand PrimaryButtonCommand { get => primaryButtonCommand; set => primaryButtonCommand = value; }
        public ICommand SecondaryButtonCommand { get => secondaryButtonCommand; set => secondaryButtonCommand = value; }
        public ICommand CancelButtonCommand { get => cancelButtonCommand; set => cancelButtonCommand = value; }
        public bool PrimaryButtonHotkeyEnabled { get => primaryButtonHotkeyEnabled; set => primaryButtonHotkeyEnabled = value; }
        public bool SecondaryButtonHotkeyEnabled { get => secondaryButtonHotkeyEnabled; set => secondaryButtonHotkeyEnabled = value; }
        public bool CancelButtonHotkeyEnabled { get => cancelButtonHotkeyEnabled; set => cancelButtonHotkeyEnabled = value; }
        public bool CanBeClosedWithEscape { get => canBeClosedWithEscape; set => canBeClosedWithEscape = value; }
        public object CancelButtonCommandParameter { get => cancelButtonCommandParameter; set => cancelButtonCommandParameter = value; }
        public object Icon { get => icon; set => icon = value; }
        public double Width { get => width; init => width = value; }
        /// <summary>
        /// MinWidth is fixed at 420 and cannot be set, even by the EULA builder.
        /// </summary>
        public double MinWidth => 420;
        public double MaxWidth { get => maxWidth; init => maxWidth = value; }
        public double MinHeight { get => minHeight; init => minHeight = value; }
        public double MaxHeight { get => maxHeight; init => maxHeight = value; }
        public object Title { get => title; set => title = value; }
        public bool IsPrimaryButtonEnabled { get => isPrimaryButtonEnabled; set => isPrimaryButtonEnabled = value; }
        public bool IsSecondaryButtonEnabled { get => isSecondaryButtonEnabled; set => isSecondaryButtonEnabled = value; }
        public bool IsCancelButtonEnabled { get => isCancelButtonEnabled; set => isCancelButtonEnabled = value; }
        public object Content { get => content; set => content = value; }
        public bool CanBeClosedByClickingOutside { get => canBeClosedByClickingOutside; set => canBeClosedByClickingOutside = value; }
        public bool HasTextBox { get; set; }
        public string TextBoxContent { get; set; }
        /// <summary>
        /// Closing is allowed by default. None of the builders here set a text box, debug content,
        /// result or tag, so those stay at their default values.
        /// </summary>
        public bool IsClosingAllowed { get; set; } = true;
        public object DebugContent { get; set; }
        public bool ForceDisplayDebugContent { get; set; }
        public object Result { get; set; }
        public object Tag { get; set; }
    }
}
