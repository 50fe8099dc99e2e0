/*
 * Fluent builder for dialogs: each setter returns the builder, so calls chain, and Build ends the
 * chain with a dialog view model. Title, content and button text come either as plain text or as
 * resource keys. Content and the initial text box text can also come from factories that get the
 * dialog view model and the localization service. Each of the three buttons takes a text, a common
 * button, a resource key, a disabled switch and either a synchronous or an asynchronous action,
 * while templates prefill the dialog for exceptions and locked entities.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface INavigliDialogBuilder
{
   // Exception templates
   INavigliDialogBuilder UseGenericExceptionDialogTemplate(Exception ex, bool forceDetails);
   INavigliDialogBuilder UseEntityLockedDialogTemplate();
   /// <summary>
   /// forceDetails defaults to false here, but it must be passed to the generic template.
   /// </summary>
   INavigliDialogBuilder UseOperationFailedDialogTemplate(Exception ex, bool forceDetails = false);

   // Dialog sizes
   INavigliDialogBuilder SetWidth(double width);
   INavigliDialogBuilder SetMaxWidth(double maxWidth);
   INavigliDialogBuilder SetMinHeight(double minHeight);
   INavigliDialogBuilder SetMaxHeight(double maxHeight);

   // Dialog tag
   INavigliDialogBuilder SetTag(string tag);

   // Title
   INavigliDialogBuilder SetTitle(string title);
   INavigliDialogBuilder SetTitleResourceKey(string titleResourceKey);

   // Content
   INavigliDialogBuilder SetContent(object content);
   INavigliDialogBuilder SetContent(Func<NavigliDialogViewModel, ILocalizationService, object> contentFactoryDelegate);
   INavigliDialogBuilder SetContentResourceKey(string contentResourceKey);

   // Debug conntent
   INavigliDialogBuilder SetDebugContent(object debugContent);
   INavigliDialogBuilder SetDebugContentAlwaysVisible(bool forceDisplayDebugContent);

   // Primary button
   INavigliDialogBuilder SetPrimaryButtonText(string primaryButtonText);
   INavigliDialogBuilder SetPrimaryButtonText(CommonDialogButtons commonButton);
   INavigliDialogBuilder SetPrimaryButtonResourceKey(string primaryButtonResourceKey);
   /// <summary>
   /// Only the primary and cancel buttons have a hot key switch; the secondary button has none.
   /// </summary>
   INavigliDialogBuilder SetPrimaryButtonHotKeyDisabled();
   INavigliDialogBuilder SetPrimaryButtonDisabled();
   INavigliDialogBuilder SetPrimaryButtonCommand(Action<NavigliDialogViewModel> primaryAction);
   INavigliDialogBuilder SetPrimaryButtonCommand(Func<NavigliDialogViewModel, Task> primaryAsyncAction);

   // Secondary button
   INavigliDialogBuilder SetSecondaryButtonText(string secondaryButtonText);
   INavigliDialogBuilder SetSecondaryButtonText(CommonDialogButtons commonButton);
   INavigliDialogBuilder SetSecondaryButtonResourceKey(string secondaryButtonResourceKey);
   INavigliDialogBuilder SetSecondaryButtonDisabled();
   INavigliDialogBuilder SetSecondaryButtonCommand(Action<NavigliDialogViewModel> secondaryAction);
   INavigliDialogBuilder SetSecondaryButtonCommand(Func<NavigliDialogViewModel, Task> secondaryAsyncAction);

   // Cancel button
   INavigliDialogBuilder SetCancelButtonText(string cancelButtonText);
   INavigliDialogBuilder SetCancelButtonText(CommonDialogButtons commonButton);
   INavigliDialogBuilder SetCancelButtonResourceKey(string cancelButtonResourceKey);
   INavigliDialogBuilder SetCancelButtonHotKeyDisabled();
   INavigliDialogBuilder SetCancelButtonDisabled();
   INavigliDialogBuilder SetCancelButtonCommand(Action<NavigliDialogViewModel> cancelAction);
   INavigliDialogBuilder SetCancelButtonCommand(Func<NavigliDialogViewModel, Task> cancelAsyncAction);

   // TextBox
   INavigliDialogBuilder SetTextBox();
   INavigliDialogBuilder SetTextBox(Func<NavigliDialogViewModel, ILocalizationService, string> initialTextBoxContentBuilder);
   /// <summary>
   /// The handler gets the dialog view model and the text as a string.
   /// </summary>
   INavigliDialogBuilder SetTextBoxHandler(Action<NavigliDialogViewModel, string> textBoxTextChangedHandler);

   // Prevent closing (dismiss) when ESC pressed or keyboard focus changed (native window behavior)
   INavigliDialogBuilder PreventClosing();

   /// <summary>
   /// Ends the chain and returns the dialog view model through its interface.
   /// </summary>
   INavigliDialogViewModel Build();
}
