/*
 * Contract for a dialog view model that exposes a title, content, a result and three buttons
 * (primary, secondary and cancel), each with its own content, command and enabled flag. It also
 * carries hotkey toggles for the primary and cancel buttons, plus flags for closing and for
 * showing debug content. Static defaults give fallback sizes.
 */
using System.Windows.Input;

namespace ViewModels.DialogsAndWindows.Interfaces
{
    public interface INavigliDialogViewModel
    {
        /// <summary>
        /// These static readonly fields belong to the interface type itself, so implementers do not
        /// provide them.
        /// </summary>
        static readonly double DefaultWidth = 406d;

        static readonly double DefaultMinHeight = 160d;

        static readonly double DefaultMaxWidth = 410d;

        static readonly double DefaultMaxHeight = 350d;

        ICommand CancelButtonCommand { get; set; }

        bool HasTextBox { get; set; }

        ICommand PrimaryButtonCommand { get; set; }

        string TextBoxContent { get; set; }

        ICommand SecondaryButtonCommand { get; set; }

        object Content { get; set; }

        /// <summary>
        /// Width and the other size properties are get-only here, so callers cannot set them
        /// through this interface.
        /// </summary>
        double Width { get; }

        bool IsPrimaryButtonEnabled { get; set; }

        object PrimaryButtonContent { get; set; }

        bool CancelButtonHotkeyEnabled { get; set; }

        bool PrimaryButtonHotkeyEnabled { get; set; }

        object Title { get; set; }

        bool IsClosingAllowed { get; set; }

        double MinHeight { get; }

        object SecondaryButtonContent { get; set; }

        object DebugContent { get; set; }

        bool IsCancelButtonEnabled { get; set; }

        object Result { get; set; }

        object CancelButtonContent { get; set; }

        object Tag { get; set; }

        bool IsSecondaryButtonEnabled { get; set; }

        bool ForceDisplayDebugContent { get; set; }

        double MaxWidth { get; }

        double MaxHeight { get; }
    }
}
