using CommunityToolkit.Mvvm.Input;

namespace ViewModels.DialogsAndWindows.Interfaces;

/// <summary>
/// The feedback dialog: who sends it, what it says, and whether the feedback service can be
/// reached.
/// </summary>
public interface IUserFeedbackDialogViewModel
{
   string? UserName { get; set; }
   string? UserEmail { get; set; }
   string? UserDescription { get; set; }
   bool IsDescriptionProvided { get; }
   bool IsEndpointAvailable { get; }

   IAsyncRelayCommand SendFeedbackCommand { get; }
   IAsyncRelayCommand LoadedCommand { get; }
   IRelayCommand CloseCommand { get; }
}
