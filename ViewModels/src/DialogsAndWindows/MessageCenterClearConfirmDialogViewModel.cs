/*
 * Confirmation dialog for clearing the message center. The constructor fills the title, the
 * content and the confirm and cancel button texts from localized strings, and everything else
 * comes from NavigliDialogViewModel.
 */
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MessageCenter;
using ViewModels.Utils;

namespace ViewModels.DialogsAndWindows;

public class MessageCenterClearConfirmDialogViewModel : NavigliDialogViewModel, IMessageCenterClearConfirmDialogViewModel
{
   /// <summary>
   /// Each key is the class name plus a suffix, so renaming the class changes the keys that the
   /// localization lookup needs.
   /// </summary>
   private static readonly string _titleStringKey = nameof(MessageCenterClearConfirmDialogViewModel) + "_Title";
   private static readonly string _contentStringKey = nameof(MessageCenterClearConfirmDialogViewModel) + "_Content";
   private static readonly string _confirmStringKey = nameof(MessageCenterClearConfirmDialogViewModel) + "_ConfirmButton";
   private static readonly string _cancelStringKey = nameof(MessageCenterClearConfirmDialogViewModel) + "_CancelButton";

   public MessageCenterClearConfirmDialogViewModel(INavigliDialogService navigliDialogService, ILocalizationService localizationService)
      : base(navigliDialogService, localizationService)
   {
      // The confirm text goes into the primary button, and the cancel text goes into the cancel
      // button.
      Title = GetLocalizedString(_titleStringKey);
      Content = GetLocalizedString(_contentStringKey);
      PrimaryButtonContent = GetLocalizedString(_confirmStringKey);
      CancelButtonContent = GetLocalizedString(_cancelStringKey);
   }
}
