/*
 * Names the standard dialog buttons whose text the dialog builder can use.
 */
namespace ViewModels.DialogsAndWindows.Interfaces;

public enum CommonDialogButtons
{
   Yes,
   No,
   Cancel,
   Ok,
   Apply
}
