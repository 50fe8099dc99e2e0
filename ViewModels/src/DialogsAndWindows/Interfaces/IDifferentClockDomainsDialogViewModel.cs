/*
 * Dialog contract with only a settable don't-show-again check box state.
 */
namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IDifferentClockDomainsDialogViewModel
{
   bool IsDontShowAgainChecked { get; set; }
}
