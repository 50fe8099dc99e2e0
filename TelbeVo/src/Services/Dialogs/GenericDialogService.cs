/*
 * Shows an Avalonia window of type TDialog as a modal dialog over an owner window, with its
 * DataContext set to a TViewModel resolved from dependency injection. The owner may be a Window, a
 * title string resolved through DialogUtils, or the app's main window by default. Each service
 * remembers the last window it showed so that CloseDialog can close it, notify and dispose the
 * view model, and unbind it. The second class does the same but returns a typed TResult from the
 * dialog.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using ViewModels;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Microsoft.Extensions.DependencyInjection;

namespace TelbeVo.Services.Dialogs
{
    public class GenericDialogService<TDialog, TViewModel> : IGenericDialogService<TViewModel>
        where TDialog : Window, new()
    {
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Holds the window from the latest ShowDialog call, so CloseDialog always acts on the most
        /// recently shown dialog.
        /// </summary>
        private TDialog? _dialog;

        public GenericDialogService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public Task ShowDialog()
        {
            return ShowDialog(App.Current.MainWindow);
        }

        public void CloseDialog()
        {
            // Does nothing when no dialog has been shown yet.
            if (_dialog == null)
                return;

            _dialog.Close();

            // OnDialogClosed runs before Dispose, so the view model can still use its resources
            // when notified.
            if (_dialog.DataContext is IOnDialogClosed onDialogClosed)
                onDialogClosed.OnDialogClosed();

            if (_dialog.DataContext is IDisposable disposable)
                disposable.Dispose();

            // Detaches the view model from the window's bindings; _dialog itself stays set.
            _dialog.DataContext = null;
        }

        public Task ShowDialog(object owner)
        {
            _dialog = new TDialog();
            // GetRequiredService throws when TViewModel isn't registered; its registered lifetime
            // decides whether each dialog gets a fresh instance.
            _dialog.DataContext = _serviceProvider.GetRequiredService<TViewModel>();

            Window parent;

            if (owner is Window ownerWindow)
                parent = ownerWindow;
            else if (owner is string windowTitle)
                parent = DialogUtils.ResolveParentWindow(windowTitle);
            else
                throw new ArgumentException("ShowDialog argument must be a Window or string but it's " + owner.GetType());

            // The task completes when the dialog window closes.
            return _dialog.ShowDialog(parent);
        }
    }

    /// <summary>
    /// Same flow as the class above, but the dialog's close result is returned as TResult.
    /// </summary>
    public class GenericDialogService<TDialog, TViewModel, TParam, TResult> : IGenericDialogService<TViewModel, TParam, TResult> where TDialog : Window, new()
    {
        private readonly IServiceProvider _serviceProvider;
        private TDialog? _dialog;

        public GenericDialogService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<TResult> ShowDialog(object owner, TParam param)
        {
            _dialog = new TDialog();
            var viewModel = _serviceProvider.GetRequiredService<TViewModel>();
            _dialog.DataContext = viewModel;

            Window parent;
            if (owner is Window ownerWindow)
            {
                parent = ownerWindow;
            }
            else if (owner is string windowTitle)
            {
                parent = DialogUtils.ResolveParentWindow(windowTitle);
            }
            else
            {
                throw new ArgumentException("ShowDialog argument must be a Window or string but it's " + owner.GetType());
            }

            // Yields the value the window is closed with.
            return await _dialog.ShowDialog<TResult>(parent);
        }

        public void CloseDialog()
        {
            if (_dialog == null)
                return;

            _dialog.Close();

            if (_dialog.DataContext is IOnDialogClosed onDialogClosed)
                onDialogClosed.OnDialogClosed();

            if (_dialog.DataContext is IDisposable disposable)
                disposable.Dispose();

            _dialog.DataContext = null;
        }

        public Task<TResult> ShowDialog(TParam param)
        {
            return ShowDialog(App.Current.MainWindow, param);
        }

        public Task<TResult> ShowDialog()
        {
            // Passes default(TParam), such as null for reference types or 0 for int.
            return ShowDialog(App.Current.MainWindow, default(TParam));
        }
    }
}
