/*
 * Interface that declares only a static string field, which stays null until it is assigned.
 */
namespace ViewModels.DialogsAndWindows.Interfaces
{
    public interface IEntityModelPickerDialogViewModel
    {
        static string TAG;
    }
}
