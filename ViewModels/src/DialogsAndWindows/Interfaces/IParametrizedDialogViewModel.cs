/*
 * Dialog view models that take one parameter of a contravariant type T; the enums for the about
 * page, update dialog responses, main window closing and tab toggling share this file.
 */
namespace ViewModels.DialogsAndWindows.Interfaces
{
   public interface IParametrizedDialogViewModel<in T>
   {
      void SetParameter(T parameter);
   }
}

namespace ViewModels.DialogsAndWindows
{
   public enum AboutPageState
   {
      About,
      Credits
   }

   public enum AppUpdateDialogResponse
   {
      RemindMeLater,
      Download,
      Skip
   }
   public enum MainWindowClosingWarningResult
   {
      CancelClosing,
      CloseWindow
   }

   public enum MainWindowTabToggleDirection
   {
      Forward,
      Reverse
   }
}
