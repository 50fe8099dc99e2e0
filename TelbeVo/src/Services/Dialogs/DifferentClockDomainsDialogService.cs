/*
 * Controls one modal clock-domain warning dialog. TryShowDialog only raises DialogOpenRequest,
 * while ShowDialog opens the window modally over the main window and Close ends it with a result.
 * Suppress holds back requests until Unsuppress replays one of them. The don't-show-again choice
 * passed to Close blocks later requests until ResetDontShowAgain.
 */
using Avalonia.Controls;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace TelbeVo.Services.Dialogs;

public class DifferentClockDomainsDialogService : IDifferentClockDomainsDialogService
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Non-null only while a dialog is open, which stops a second one from opening.
    /// </summary>
    private DifferentClockDomainsDialog? _dialog;
    private bool _isSuppressed = false;
    private bool _isDontShowAgain = false;
    private bool _triedToOpenWhileSuppressed = false;

    public event EventHandler<EventArgs>? DialogOpenRequest;

    public DifferentClockDomainsDialogService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task<bool?> ShowDialog()
    {
        if (_dialog != null)
            return null;

        var viewModel = _serviceProvider.GetRequiredService<IDifferentClockDomainsDialogViewModel>();
        // Pre-checks the box with the choice remembered from the last Close.
        viewModel.IsDontShowAgainChecked = _isDontShowAgain;

        _dialog = new DifferentClockDomainsDialog { DataContext = viewModel };

        var result = await _dialog.ShowDialog<bool>(App.Current.MainWindow!);

        // Cleared after the await returns, so later calls can open the dialog again.
        _dialog = null;
        return result;
    }

    public void Close(bool result, bool isDontShowAgain)
    {
        // Stored even when no dialog is open.
        _isDontShowAgain = isDontShowAgain;

        if (_dialog != null)
            _dialog.Close(result);
    }

    public bool Suppress()
    {
        if (_isSuppressed)
            return false;

        _isSuppressed = true;
        return true;
    }

    public bool Unsuppress()
    {
        if (!_isSuppressed)
            return false;

        _isSuppressed = false;

        // Several blocked requests still produce only one replayed request here.
        if (_triedToOpenWhileSuppressed)
        {
            _triedToOpenWhileSuppressed = false;
            TryShowDialog();
        }

        return true;
    }

    public void ResetDontShowAgain()
    {
        _isDontShowAgain = false;
    }
    
    public bool TryShowDialog()
    {
        // These checks run before the suppression check, so a request they reject is not replayed
        // by Unsuppress.
        if (_isDontShowAgain || _dialog != null)
            return false;

        if (_isSuppressed)
        {
            _triedToOpenWhileSuppressed = true;
            return false;
        }
        
        // This method does not open the dialog itself; it only raises DialogOpenRequest.
        DialogOpenRequest?.Invoke(this, new EventArgs());
        return true;
    }
}
