/*
 * Gives XAML design-time previews a data context exposing the command names a dialog view may bind
 * to, each backed by PlaceholderCommandExtension.DummyCommand, so these bindings resolve without a
 * real dialog view model.
 */
using TelbeVo.ViewModels.Dialogs;
using System.Windows.Input;

namespace TelbeVo.XamlUtils.DesignData {
    public class DesignDummyDialogCommands {
        /// <summary>
        /// Each property is expression-bodied, so DummyCommand is read again on every access and
        /// nothing is cached in this class.
        /// </summary>
        public ICommand ExportCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand FilesOpenedCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand FilesExportedCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand FilesDroppedCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand PreviousCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand CloseCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand NextCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand CancelCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand ConfirmCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand FilesSelectedCommand => PlaceholderCommandExtension.DummyCommand;

        public ICommand BrowseCommand => PlaceholderCommandExtension.DummyCommand;
    }
}
