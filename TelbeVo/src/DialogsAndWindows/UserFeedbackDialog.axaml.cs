/*
 * Turns this window into a keyboard-driven feedback dialog: it takes focus once loaded, Enter runs
 * the view model's send-feedback command and Escape its close command, each only when the
 * command's CanExecute allows it.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using ViewModels.DialogsAndWindows;

namespace TelbeVo.DialogsAndWindows;

public partial class UserFeedbackDialog : DragableWindow
{
    public UserFeedbackDialog()
    {
        InitializeComponent();
        // Focus is queued on the UI dispatcher rather than called directly, so it runs after the
        // Loaded handler returns.
        Loaded += (_, _) => Dispatcher.UIThread.Post(() => Focus());
    }
    
    protected override void OnKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Avalonia.Input.Key.Enter:
                Dispatcher.UIThread.Post(() =>
                {
                    // DataContext must be a UserFeedbackDialogViewModel with non-null commands, or
                    // the posted action throws.
                    if (((UserFeedbackDialogViewModel)DataContext!).SendFeedbackCommand!.CanExecute(null))
                        ((UserFeedbackDialogViewModel)DataContext!).SendFeedbackCommand!.Execute(null);
                }, DispatcherPriority.MaxValue);
                // The key is marked handled at once, even though the command runs later at the
                // highest dispatcher priority.
                e.Handled = true;
                break;
            case Avalonia.Input.Key.Escape:
                Dispatcher.UIThread.Post(() =>
                {
                    if (((UserFeedbackDialogViewModel)DataContext!).CloseCommand!.CanExecute(null))
                        ((UserFeedbackDialogViewModel)DataContext!).CloseCommand!.Execute(null);
                }, DispatcherPriority.MaxValue);
                e.Handled = true;
                break;
        }
        base.OnKeyDown(e);
    }
}
