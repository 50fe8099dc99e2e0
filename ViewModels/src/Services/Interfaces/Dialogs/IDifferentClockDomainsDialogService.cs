/*
 * Shows or closes the different-clock-domains dialog with a result and a don't-show-again flag,
 * and can suppress or unsuppress it.
 */
using System.Threading.Tasks;
using System;

namespace ViewModels.Services.Interfaces.Dialogs;

public interface IDifferentClockDomainsDialogService
{
    public event EventHandler<EventArgs> DialogOpenRequest;

    bool TryShowDialog();
    Task<bool?> ShowDialog();
    void Close(bool result, bool dontShowAgain);
    bool Suppress();
    bool Unsuppress();
}
