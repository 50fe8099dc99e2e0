namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// Declared covariant, so a result of a derived type can be read through a base type.
/// </summary>
public interface IDialogResult<out T>
{
   /// <summary>
   /// View can subscribe to this value setter and RequestClose of the dialog after value is set.
   /// The usual flow is:
   /// - secondary windows is opened by MainWindowViewModel via some method of IDialogService
   /// - the new window creates it's ViewModel
   /// - the new ViewModel subscribes to Closing event of the containing window
   /// - when dialog is closing, the ViewModel sets DialogResult
   /// - the MainWindowViewModel (that initiated the dialog) can then process the result
   /// 
   /// Alternative way to create dialog:
   /// - the MainWindowViewModel (that initiated the dialog) creates it's own instance of the window
   /// - the MainWindowViewModel subscribes to Closing event of the new window
   /// - the new ViewModel sets DialogResult
   /// - the MainWindowViewModel (that initiated the dialog) can then process the result
   /// </summary>
   T DialogResult { get; }
}
