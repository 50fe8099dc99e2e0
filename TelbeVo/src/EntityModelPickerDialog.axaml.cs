/*
 * Draggable dialog that calls its view model's OnLoaded once loaded, provided the DataContext is
 * that view model type, and clears any text box whose text is not an unsigned integer.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;

using ViewModels;

namespace TelbeVo
{
    public partial class EntityModelPickerDialog : DialogsAndWindows.DragableWindow
    {
        public EntityModelPickerDialog ()
        {
            InitializeComponent ();
            // The view model lives on between showings; each showing starts from the built-in models.
            Loaded += (_, _) => (DataContext as ViewModels.DialogsAndWindows.EntityModelPickerDialogViewModelCore)?.OnLoaded ();
        }

        private void HandleNotNumericInputTextChanged (object sender, TextChangedEventArgs e)
        {
            // uint.TryParse fails on empty, signed, fractional or too-large text, such as "-3" or
            // "4294967296", so any of these empties the box.
            if (sender is TextBox textBox && !uint.TryParse (textBox.Text, out _))
            {
                textBox.Text = null;
                e.Handled = true;
            }
        }
    }
}
