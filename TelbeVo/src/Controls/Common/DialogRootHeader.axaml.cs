/*
 * Holds only the header-related values, namely the title, a close command and two flyout flags, as
 * styled properties with the same names and defaults as the matching ones on DialogRoot. It has no
 * logic of its own, so anything these values do depends on the control's template and bindings.
 */
using System.Windows.Input;

using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common
{
    public class DialogRootHeader : ContentControl
    {
        public static readonly StyledProperty<object> TitleProperty =
            AvaloniaProperty.Register<DialogRootHeader, object>(nameof(Title));

        /// <summary>
        /// No default, so it stays null until a command is bound or set.
        /// </summary>
        public static readonly StyledProperty<ICommand> ButtonCloseCommandProperty =
            AvaloniaProperty.Register<DialogRootHeader, ICommand>(nameof(ButtonCloseCommand));

        /// <summary>
        /// Both flags default to false, matching DialogRoot's defaults, so a header bound to a
        /// DialogRoot or left unset behaves the same.
        /// </summary>
        public static readonly StyledProperty<bool> CloseFlyoutOnCloseInvokedProperty =
            AvaloniaProperty.Register<DialogRootHeader, bool>(nameof(CloseFlyoutOnCloseInvoked), defaultValue: false);

        public static readonly StyledProperty<bool> ExposeFlyoutDragHandleProperty =
            AvaloniaProperty.Register<DialogRootHeader, bool>(nameof(ExposeFlyoutDragHandle), defaultValue: false);

        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ICommand ButtonCloseCommand
        {
            get => GetValue(ButtonCloseCommandProperty);
            set => SetValue(ButtonCloseCommandProperty, value);
        }

        public bool CloseFlyoutOnCloseInvoked
        {
            get => GetValue(CloseFlyoutOnCloseInvokedProperty);
            set => SetValue(CloseFlyoutOnCloseInvokedProperty, value);
        }

        public bool ExposeFlyoutDragHandle
        {
            get => GetValue(ExposeFlyoutDragHandleProperty);
            set => SetValue(ExposeFlyoutDragHandleProperty, value);
        }
    }
}
