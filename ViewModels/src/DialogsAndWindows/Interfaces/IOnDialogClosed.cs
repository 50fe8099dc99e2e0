/*
 * Lets a type be told, with no arguments, that its dialog has closed.
 */
namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IOnDialogClosed
{
   void OnDialogClosed();
}
