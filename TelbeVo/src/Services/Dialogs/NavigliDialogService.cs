/*
 * Shows modal dialogs for view models and hands back each dialog's result once it closes. Every
 * public ShowDialog overload gets a view model in one of four ways: from the DI container by type
 * or by key, from the caller, or from a builder delegate. Each then passes it to ShowDialogCore,
 * which creates a NavigliDialog window, binds the view model as its data context and awaits it
 * modally over a parent window found by tag. While a dialog is open, its view model maps to its
 * window in a shared dictionary. That map lets CloseDialog find the window and stops one view
 * model from being shown twice at once. The nested builder gathers dialog settings through chained
 * setters and creates a NavigliDialogViewModel only when Build is called.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.DialogsAndWindows;
using TelbeVo.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace TelbeVo.Services.Dialogs
{
    public class NavigliDialogService(IServiceProvider serviceProvider, ILocalizationService localizationService) : INavigliDialogService
    {
        private readonly IServiceProvider _serviceProvider = serviceProvider;
        private readonly ILocalizationService _localizationService = localizationService;
        /// <summary>
        /// Holds only dialogs that are open right now, keyed by view model. ShowDialogCore adds an
        /// entry before the modal await and removes it after, and CloseDialog reads it.
        /// </summary>
        private readonly Dictionary<INavigliDialogViewModel, NavigliDialog> _dialogs = [];

        /// <summary>
        /// Resolves T from the container, so every call gets whatever instance the registration's
        /// lifetime gives. The optional setup delegate runs after Setup(null) and before the window
        /// exists, so it can change the view model's defaults.
        /// </summary>
        public Task<object> ShowDialog<T>(string? parentTag = null, Action<T>? setup = null) where T : INavigliDialogViewModel
        {
            // GetRequiredService throws if T is not registered, so an unregistered type fails
            // here, before any window is created.
            var viewModel = _serviceProvider.GetRequiredService<T>();
            // Setup is the view model's first call from this service: it enables the buttons.
            (viewModel as NavigliDialogViewModel)?.Setup(null);
            // Both branches end in the same ShowDialogCore call; the only difference is whether
            // the caller's delegate runs first.
            if (setup is not null)
            {
                setup(viewModel);
                return ShowDialogCore(viewModel, parentTag);
            }

            return ShowDialogCore(viewModel, parentTag);
        }

        /// <summary>
        /// Shows a view model the caller already owns. It is not passed through Setup here, so the
        /// caller is responsible for any preparation it needs.
        /// </summary>
        public Task<object> ShowDialog(INavigliDialogViewModel viewModel, string? parentTag = null)
        {
            return ShowDialogCore(viewModel, parentTag);
        }

        /// <summary>
        /// Picks the view model from the container by key rather than by type. The key must match
        /// one used when the keyed service was registered.
        /// </summary>
        public Task<object> ShowDialog(string dialogKey, string? parentTag = null)
        {
            var viewModel = _serviceProvider.GetKeyedService<INavigliDialogViewModel>(dialogKey);
            (viewModel as NavigliDialogViewModel)?.Setup(null);
            return ShowDialogCore(viewModel, parentTag);
        }

        /// <summary>
        /// Gives the caller a fresh builder and shows whatever view model the delegate returns,
        /// usually the output of Build(). Unlike the type and key overloads, Setup is not called on
        /// that view model.
        /// </summary>
        public Task<object> ShowDialog(Func<INavigliDialogBuilder, INavigliDialogViewModel> builderSetupDelegate, string? parentTag = null)
        {
            return ShowDialogCore(builderSetupDelegate(GetViewModelBuilder()), parentTag);
        }

        /// <summary>
        /// Closes the window of an open dialog. It does nothing for a null view model or one with
        /// no dialog open, including one whose dialog has already closed and been removed from the
        /// map.
        /// </summary>
        public void CloseDialog(INavigliDialogViewModel? viewModel)
        {            
            if (viewModel is null || _dialogs.GetValueOrDefault(viewModel) is not { } window)
                return;

            // Closing still raises the window's Closing event, so the handler attached in
            // ShowDialogCore can cancel this close while the view model's IsClosingAllowed is
            // false.
            window.Close();
        }

        /// <summary>
        /// Each call returns a new builder with default settings. The builder holds this service so
        /// the view models it builds can reach back to it.
        /// </summary>
        public INavigliDialogBuilder GetViewModelBuilder()
        {
            return new NavigliDialogBuilder(this, _localizationService);
        }

        /// <summary>
        /// The returned task completes only when the window closes, and its value is the view
        /// model's Result read at that moment. Any exception thrown below, including the duplicate
        /// check, comes out through that task rather than from the ShowDialog call itself.
        /// </summary>
        private async Task<object> ShowDialogCore(INavigliDialogViewModel viewModel, string? parentWindowTag = null)
        {
            // Makes the rest of the method run as a continuation, so the caller always gets a Task
            // back before any window is created or shown.
            await Task.Yield();
            var dialog = new NavigliDialog { DataContext = viewModel };

            // A view model can back only one open dialog at a time. If it were shown twice, the
            // second entry would overwrite the first window in the map, and CloseDialog and the
            // later cleanup would then act on the wrong window.
            if (_dialogs.ContainsKey(viewModel))
                throw new ArgumentException("Cannot show multiple dialog instances with shared view model! Please take a break and rethink what you just tried to do.");

            // Copies the tag only when the view model has one, so the window keeps its own default
            // tag otherwise.
            if (viewModel.Tag is not null)
                dialog.Tag = viewModel.Tag;
            // Uses the parent tag to choose which window owns the dialog. A null tag is passed on
            // unchanged, and DialogUtils decides what that means.
            var owner = DialogUtils.ResolveParentWindow(parentWindowTag);

            // Restores the owner first so a modal dialog never opens over a minimized window.
            owner.UndoMinimizedState();

            // Attached before the window is shown, so even the first close attempt is checked.
            dialog.Closing += OnClosing;

            // Registered just before the modal await, which lets CloseDialog reach the window for
            // as long as it is open.
            _dialogs[viewModel] = dialog;

            // Awaits until the window closes. The value ShowDialog returns is ignored because the
            // result comes from the view model.
            await dialog.ShowDialog(owner);

            // Cleans up after a normal close so the view model can be shown again later and the
            // window is no longer reachable through the map.
            _dialogs.Remove(viewModel);
            dialog.Closing -= OnClosing;

            return viewModel.Result;

            // Reads IsClosingAllowed at the moment of each close attempt, so a view model can
            // block closing while it works and allow it later without reattaching the handler.
            void OnClosing(object? sender, WindowClosingEventArgs e) => e.Cancel = !viewModel.IsClosingAllowed;
        }

        /// <summary>
        /// Mutable, single-use settings holder. Most text, content and command setters clear their
        /// alternative, so the last call wins, and nothing is resolved until Build runs.
        /// </summary>
        private sealed class NavigliDialogBuilder : INavigliDialogBuilder
        {
            private readonly INavigliDialogService _dialogService;
            private readonly ILocalizationService _localizationService;
            /// <summary>
            /// Build stores the inverse of this flag as IsClosingAllowed, which the window's
            /// Closing handler checks.
            /// </summary>
            private bool _preventClosing;

            /// <summary>
            /// Build stores these flags inverted, so the hotkeys are on unless a setter turns them
            /// off.
            /// </summary>
            private bool _isPrimaryButtonHotKeyDisabled;
            private bool _isCancelButtonHotKeyDisabled;

            /// <summary>
            /// Buttons start enabled, and the Set…Disabled setters can only turn them off.
            /// </summary>
            private bool _isPrimaryButtonEnabled = true;
            private bool _isSecondaryButtonEnabled = true;
            private bool _isCancelButtonEnabled = true;

            /// <summary>
            /// Each text has either literal text or a resource key, never both. Literal text wins
            /// in ResolveTitle and ResolveButtonText, but the setters already clear the other
            /// field.
            /// </summary>
            private string? _titleText;
            private string? _titleResourceKey;

            /// <summary>
            /// Content comes from exactly one of three sources: this object, a resource key or a
            /// factory delegate. Each content setter clears the other two.
            /// </summary>
            private object? _content;
            private object? _debugContent;
            private string? _contentResourceKey;

            private string? _primaryButtonText;
            private string? _primaryButtonResourceKey;

            private string? _secondaryButtonText;
            private string? _secondaryButtonResourceKey;

            private string? _cancelButtonText;
            private string? _cancelButtonResourceKey;

            private string? _tag;

            private bool _forceDisplayDebugContent;

            /// <summary>
            /// NaN width lets the layout size the dialog to its content, an infinite MaxWidth and
            /// MaxHeight impose no cap, and MinHeight starts at 0.
            /// </summary>
            private double _width = double.NaN;
            private double _maxWidth = double.PositiveInfinity;
            private double _minHeight;
            private double _maxHeight = double.PositiveInfinity;

            private bool _showTextBox;

            /// <summary>
            /// Content factory invoked in Build with the new view model, so content can bind to
            /// that exact instance.
            /// </summary>
            private Func<NavigliDialogViewModel, ILocalizationService, object?>? _contentFactoryDelegate;
            private Action<NavigliDialogViewModel>? _primaryAction;
            private Func<NavigliDialogViewModel, Task>? _primaryAsyncAction;
            private Action<NavigliDialogViewModel>? _secondaryAction;
            private Func<NavigliDialogViewModel, Task>? _secondaryAsyncAction;
            private Action<NavigliDialogViewModel>? _cancelAction;
            private Func<NavigliDialogViewModel, Task>? _cancelAsyncAction;
            /// <summary>
            /// Builds the initial text box text in Build, and the handler below receives later text
            /// changes together with the view model.
            /// </summary>
            private Func<NavigliDialogViewModel, ILocalizationService, string?>? _textBoxContentBuilder;
            private Action<NavigliDialogViewModel, string?>? _textBoxTextChangedHandler;



            public NavigliDialogBuilder(INavigliDialogService dialogService, ILocalizationService localizationService)
            {
                _dialogService = dialogService;
                _localizationService = localizationService;
            }

            /// <summary>
            /// Setting literal text drops any earlier resource key for the title, and
            /// SetTitleResourceKey does the reverse.
            /// </summary>
            public INavigliDialogBuilder SetTitle(string value)
            {
                _titleText = value;
                _titleResourceKey = null;
                return this;
            }

            public INavigliDialogBuilder SetTitleResourceKey(string resourceKey)
            {
                _titleResourceKey = resourceKey;
                _titleText = null;
                return this;
            }

            /// <summary>
            /// Passing null here clears all three content sources, which leaves the dialog with
            /// null content.
            /// </summary>
            public INavigliDialogBuilder SetContent(Func<NavigliDialogViewModel, ILocalizationService, object?>? value)
            {
                _contentFactoryDelegate = value;
                _content = null;
                _contentResourceKey = null;
                return this;
            }

            public INavigliDialogBuilder SetContent(object value)
            {
                _content = value;
                _contentFactoryDelegate = null;
                _contentResourceKey = null;
                return this;
            }

            /// <summary>
            /// A string value is wrapped as selectable content in Build, and any other object is
            /// used as given.
            /// </summary>
            public INavigliDialogBuilder SetDebugContent(object? value)
            {
                _debugContent = value;
                return this;
            }

            public INavigliDialogBuilder SetContentResourceKey(string value)
            {
                _contentResourceKey = value;
                _content = null;
                _contentFactoryDelegate = null;
                return this;
            }

            public INavigliDialogBuilder SetPrimaryButtonText(string value)
            {
                _primaryButtonText = value;
                _primaryButtonResourceKey = null;
                return this;
            }

            public INavigliDialogBuilder SetPrimaryButtonResourceKey(string value)
            {
                _primaryButtonResourceKey = value;
                _primaryButtonText = null;
                return this;
            }

            /// <summary>
            /// Maps the common button to a resource key at once, so an undefined enum value throws
            /// at this call, not at Build.
            /// </summary>
            public INavigliDialogBuilder SetPrimaryButtonText(CommonDialogButtons button)
            {
                _primaryButtonResourceKey = ResolveCommonButtonKey(button);
                _primaryButtonText = null;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonText(string value)
            {
                _secondaryButtonText = value;
                _secondaryButtonResourceKey = null;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonResourceKey(string value)
            {
                _secondaryButtonResourceKey = value;
                _secondaryButtonText = null;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonText(CommonDialogButtons button)
            {
                _secondaryButtonResourceKey = ResolveCommonButtonKey(button);
                _secondaryButtonText = null;
                return this;
            }


            public INavigliDialogBuilder SetCancelButtonText(string value)
            {
                _cancelButtonText = value;
                _cancelButtonResourceKey = null;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonResourceKey(string value)
            {
                _cancelButtonResourceKey = value;
                _cancelButtonText = null;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonText(CommonDialogButtons button)
            {
                _cancelButtonResourceKey = ResolveCommonButtonKey(button);
                _cancelButtonText = null;
                return this;
            }

            /// <summary>
            /// Synchronous and asynchronous commands for the same button replace each other, so
            /// only the last one set is used.
            /// </summary>
            public INavigliDialogBuilder SetPrimaryButtonCommand(Action<NavigliDialogViewModel> value)
            {
                _primaryAction = value;
                _primaryAsyncAction = null;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonCommand(Action<NavigliDialogViewModel> value)
            {
                _secondaryAction = value;
                _secondaryAsyncAction = null;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonCommand(Action<NavigliDialogViewModel> value)
            {
                _cancelAction = value;
                _cancelAsyncAction = null;
                return this;
            }

            public INavigliDialogBuilder SetPrimaryButtonHotKeyDisabled()
            {
                _isPrimaryButtonHotKeyDisabled = true;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonHotKeyDisabled()
            {
                _isCancelButtonHotKeyDisabled = true;
                return this;
            }

            /// <summary>
            /// Build stores this on the view model, and ShowDialogCore copies it to the window only
            /// when it is not null.
            /// </summary>
            public INavigliDialogBuilder SetTag(string? tag)
            {
                _tag = tag;
                return this;
            }

            public INavigliDialogBuilder SetWidth(double width)
            {
                _width = width;
                return this;
            }

            public INavigliDialogBuilder SetMaxWidth(double maxWidth)
            {
                _maxWidth = maxWidth;
                return this;
            }

            public INavigliDialogBuilder SetMinHeight(double minHeight)
            {
                _minHeight = minHeight;
                return this;
            }

            public INavigliDialogBuilder SetMaxHeight(double maxHeight)
            {
                _maxHeight = maxHeight;
                return this;
            }

            public INavigliDialogBuilder SetPrimaryButtonCommand(Func<NavigliDialogViewModel, Task> value)
            {
                _primaryAsyncAction = value;
                _primaryAction = null;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonCommand(Func<NavigliDialogViewModel, Task> value)
            {
                _secondaryAsyncAction = value;
                _secondaryAction = null;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonCommand(Func<NavigliDialogViewModel, Task> value)
            {
                _cancelAsyncAction = value;
                _cancelAction = null;
                return this;
            }

            public INavigliDialogBuilder SetPrimaryButtonDisabled()
            {
                _isPrimaryButtonEnabled = false;
                return this;
            }

            public INavigliDialogBuilder SetSecondaryButtonDisabled()
            {
                _isSecondaryButtonEnabled = false;
                return this;
            }

            public INavigliDialogBuilder SetCancelButtonDisabled()
            {
                _isCancelButtonEnabled = false;
                return this;
            }

            public INavigliDialogBuilder SetDebugContentAlwaysVisible(bool display)
            {
                _forceDisplayDebugContent = display;
                return this;
            }

            /// <summary>
            /// Shows an empty text box; the overload below also supplies its starting text.
            /// </summary>
            public INavigliDialogBuilder SetTextBox()
            {
                _showTextBox = true;
                return this;
            }

            public INavigliDialogBuilder SetTextBox(Func<NavigliDialogViewModel, ILocalizationService, string?> value)
            {
                _showTextBox = true;
                _textBoxContentBuilder = value;
                return this;
            }

            /// <summary>
            /// Does not turn the text box on by itself, so SetTextBox must also be called.
            /// </summary>
            public INavigliDialogBuilder SetTextBoxHandler(Action<NavigliDialogViewModel, string?> value)
            {
                _textBoxTextChangedHandler = value;
                return this;
            }

            /// <summary>
            /// Makes the window's Closing handler cancel every close attempt, including ones made
            /// through CloseDialog, until the view model sets IsClosingAllowed to true.
            /// </summary>
            public INavigliDialogBuilder PreventClosing()
            {
                _preventClosing = true;
                return this;
            }

            /// <summary>
            /// Preset for exceptions. The debug content is the exception message after a "Details:
            /// " prefix and is wrapped as selectable text in Build. The primary command closes the
            /// dialog with a null result, and the cancel button gets the common Cancel key.
            /// </summary>
            public INavigliDialogBuilder UseGenericExceptionDialogTemplate(Exception exception, bool debugDetailsAlwaysVisible)
            {
                return SetTitleResourceKey("ExceptionDialog_Title")
                    .SetContentResourceKey("ExceptionDialog_Content")
                    .SetDebugContent($"Details: {exception.Message}")
                    .SetDebugContentAlwaysVisible(debugDetailsAlwaysVisible)
                    .SetCancelButtonText(CommonDialogButtons.Cancel)
                    .SetPrimaryButtonCommand(static viewModel => viewModel.CloseDialogWithResult(null));
            }

            /// <summary>
            /// Same preset as the generic exception template; details stay hidden unless
            /// forceDetails is true.
            /// </summary>
            public INavigliDialogBuilder UseOperationFailedDialogTemplate(Exception exception, bool forceDetails = false) => UseGenericExceptionDialogTemplate(exception, forceDetails);

            /// <summary>
            /// Informational preset whose primary button closes the dialog with a null result. No
            /// cancel text or command is set, so the view model's own cancel command stays.
            /// </summary>
            public INavigliDialogBuilder UseEntityLockedDialogTemplate()
            {
                return SetTitleResourceKey("InfoDialog_Header")
                    .SetContentResourceKey("EntityLockedException_ErrorMessage")
                    .SetPrimaryButtonResourceKey("InfoDialog_ConfirmButton")
                    .SetPrimaryButtonCommand(static viewModel => viewModel.CloseDialogWithResult(null));
            }

            /// <summary>
            /// Can be called more than once and creates a new view model each time. Each call also
            /// runs the content and text box factories again.
            /// </summary>
            public INavigliDialogViewModel Build()
            {
                // Plain settings go in the object initializer. Content, button texts and commands
                // are assigned afterwards because the factories and command closures need the
                // constructed instance.
                var viewModel = new NavigliDialogViewModel(_dialogService, _localizationService)
                {
                    Title = ResolveTitle(),
                    DebugContent = _debugContent as string is { } debug ? new NavigliDialogSelectableContent(debug) : _debugContent,
                    Width = _width,
                    MaxWidth = _maxWidth,
                    MaxHeight = _maxHeight,
                    MinHeight = _minHeight,
                    IsClosingAllowed = !_preventClosing,
                    TextBoxTextChangedHandler = _textBoxTextChangedHandler,
                    PrimaryButtonHotkeyEnabled = !_isPrimaryButtonHotKeyDisabled,
                    CancelButtonHotkeyEnabled = !_isCancelButtonHotKeyDisabled,
                    IsPrimaryButtonEnabled = _isPrimaryButtonEnabled,
                    IsSecondaryButtonEnabled = _isSecondaryButtonEnabled,
                    IsCancelButtonEnabled = _isCancelButtonEnabled,
                    Tag = _tag,
                    ForceDisplayDebugContent = _forceDisplayDebugContent,
                    HasTextBox = _showTextBox
                };

                // Factories run only after the initializer, so they see the finished sizes, flags
                // and title.
                viewModel.Content = ResolveContent(viewModel);
                viewModel.PrimaryButtonContent = ResolveButtonText(_primaryButtonText, _primaryButtonResourceKey);
                viewModel.SecondaryButtonContent = ResolveButtonText(_secondaryButtonText, _secondaryButtonResourceKey);
                viewModel.CancelButtonContent = ResolveButtonText(_cancelButtonText, _cancelButtonResourceKey);
                // With no action configured, ResolveButtonCommand returns null and the command the
                // view model already has is kept.
                viewModel.PrimaryButtonCommand = ResolveButtonCommand(viewModel, _primaryAction, _primaryAsyncAction) ?? viewModel.PrimaryButtonCommand;
                viewModel.SecondaryButtonCommand = ResolveButtonCommand(viewModel, _secondaryAction, _secondaryAsyncAction) ?? viewModel.SecondaryButtonCommand;
                viewModel.CancelButtonCommand = ResolveButtonCommand(viewModel, _cancelAction, _cancelAsyncAction) ?? viewModel.CancelButtonCommand;
                // Left null when SetTextBox was called without a builder.
                viewModel.TextBoxContent = _textBoxContentBuilder?.Invoke(viewModel, _localizationService);

                return viewModel;
            }

            /// <summary>
            /// Priority is factory, then resource key, then object. Because the setters keep at
            /// most one source, normally only one of these is set anyway.
            /// </summary>
            private object? ResolveContent(NavigliDialogViewModel viewModel)
            {
                if (_contentFactoryDelegate is not null)
                    return _contentFactoryDelegate(viewModel, _localizationService);

                if (_contentResourceKey is not null)
                    return _localizationService.RetrieveLocalizedRawString(_contentResourceKey);

                return _content;
            }

            /// <summary>
            /// Returns literal text, otherwise the localized text for the key, otherwise null,
            /// since _titleText is null on the last path.
            /// </summary>
            private string? ResolveTitle()
            {
                if (_titleText is not null)
                    return _titleText;

                if (_titleResourceKey is not null)
                    return _localizationService.RetrieveLocalizedRawString(_titleResourceKey);

                return _titleText;
            }

            /// <summary>
            /// Returns resource keys for the common buttons; any value not listed throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            private static string? ResolveCommonButtonKey(CommonDialogButtons button) => button switch
            {
                CommonDialogButtons.Apply => "Dialog_Apply",
                CommonDialogButtons.Yes => "Text_Yes",
                CommonDialogButtons.No => "Text_No",
                CommonDialogButtons.Ok => "Dialog_Ok",
                CommonDialogButtons.Cancel => "Dialog_Cancel",
                _ => throw new ArgumentOutOfRangeException(nameof(button), button, null)
            };

            /// <summary>
            /// Same precedence as ResolveTitle: literal text, then the localized key, then null,
            /// which leaves that button with no content.
            /// </summary>
            private string? ResolveButtonText(string? textValue, string? localizationKey)
            {
                if (textValue is not null)
                    return textValue;

                if (localizationKey is not null)
                    return _localizationService.RetrieveLocalizedRawString(localizationKey);

                return textValue;
            }

            /// <summary>
            /// Wraps the configured action in a command whose closure captures the built view
            /// model, so the action always gets the instance it configures. Returns null when
            /// neither action is set.
            /// </summary>
            private static ICommand? ResolveButtonCommand(
                NavigliDialogViewModel buildingInstance, 
                Action<NavigliDialogViewModel>? action = null,
                Func<NavigliDialogViewModel, Task>? asyncAction = null)
            {
                // A synchronous action wins if both are set, though the paired setters clear the
                // other field.
                if (action is not null)
                    return new RelayCommand(() => action(buildingInstance));

                if (asyncAction is not null)
                    return new AsyncRelayCommand(() => asyncAction(buildingInstance));

                return null;
            }
        }
    }
}
