/*
 * Holds a content control's title, title-bar and footer content, button commands and labels, and
 * on/off flags as Avalonia styled properties, so that styles, bindings and the control template
 * can set and read them. Each CLR property is a thin wrapper over GetValue/SetValue on its
 * registered property, so a value set in XAML, by a style or through a binding lands in the same
 * store. The only logic runs when a template is applied: the template's element named TitleBar is
 * looked up and kept, and TitleBarControl passes it to other code.
 */
using System.Windows.Input;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.Templates;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// This attribute only tells tooling and template authors to supply a Border named TitleBar;
    /// nothing enforces it at runtime, and OnApplyTemplate is the only place that uses the name.
    /// </summary>
    [TemplatePart("TitleBar", typeof(Border))]
    public class DialogRoot : ContentControl
    {
        /// <summary>
        /// Stays null until a template is applied, and is replaced each time one is, so it always
        /// refers to the part from the latest template.
        /// </summary>
        private Control _titleBarControl;

        /// <summary>
        /// The command properties have no default, so they are null until a binding or setter
        /// supplies a command.
        /// </summary>
        public static readonly StyledProperty<ICommand> ButtonPrimaryCommandProperty =
            AvaloniaProperty.Register<DialogRoot, ICommand>(nameof(ButtonPrimaryCommand));

        public static readonly StyledProperty<ICommand> ButtonCancelCommandProperty =
            AvaloniaProperty.Register<DialogRoot, ICommand>(nameof(ButtonCancelCommand));

        public static readonly StyledProperty<ICommand> ButtonCloseCommandProperty =
            AvaloniaProperty.Register<DialogRoot, ICommand>(nameof(ButtonCloseCommand));

        public static readonly StyledProperty<object> ButtonPrimaryContentProperty =
            AvaloniaProperty.Register<DialogRoot, object>(nameof(ButtonPrimaryContent));

        public static readonly StyledProperty<object> ButtonCancelContentProperty =
            AvaloniaProperty.Register<DialogRoot, object>(nameof(ButtonCancelContent));

        /// <summary>
        /// Both hotkey flags start false, so they are off unless a caller or style sets them.
        /// </summary>
        public static readonly StyledProperty<bool> ButtonPrimaryHotkeyEnabledProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(ButtonPrimaryHotkeyEnabled), defaultValue: false);

        public static readonly StyledProperty<bool> ButtonCancelHotkeyEnabledProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(ButtonCancelHotkeyEnabled), defaultValue: false);

        /// <summary>
        /// Unlike the hotkey flags, the enabled flags default to true, so both buttons start
        /// enabled.
        /// </summary>
        public static readonly StyledProperty<bool> ButtonPrimaryEnabledProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(ButtonPrimaryEnabled), defaultValue: true);

        public static readonly StyledProperty<bool> ButtonCancelEnabledProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(ButtonCancelEnabled), defaultValue: true);

        /// <summary>
        /// Typed as object so that a string or any other content can be assigned.
        /// </summary>
        public static readonly StyledProperty<object> TitleProperty =
            AvaloniaProperty.Register<DialogRoot, object>(nameof(Title));

        public static readonly StyledProperty<object> TitleBarContentProperty =
            AvaloniaProperty.Register<DialogRoot, object>(nameof(TitleBarContent));

        public static readonly StyledProperty<object> FooterContentProperty =
            AvaloniaProperty.Register<DialogRoot, object>(nameof(FooterContent));

        /// <summary>
        /// With no default, both templates are null until a style or caller assigns one.
        /// </summary>
        public static readonly StyledProperty<ControlTemplate> TitleBarTemplateProperty =
            AvaloniaProperty.Register<DialogRoot, ControlTemplate>(nameof(TitleBarTemplate));

        public static readonly StyledProperty<ControlTemplate> FooterTemplateProperty =
            AvaloniaProperty.Register<DialogRoot, ControlTemplate>(nameof(FooterTemplate));

        /// <summary>
        /// The flyout-related flags all default to false and are only stored here; nothing in this
        /// class reads them.
        /// </summary>
        public static readonly StyledProperty<bool> CloseFlyoutOnCloseInvokedProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(CloseFlyoutOnCloseInvoked), defaultValue: false);

        public static readonly StyledProperty<bool> CloseFlyoutOnPrimaryInvokedProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(CloseFlyoutOnPrimaryInvoked), defaultValue: false);

        public static readonly StyledProperty<bool> CloseFlyoutOnCancelInvokedProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(CloseFlyoutOnCancelInvoked), defaultValue: false);

        public static readonly StyledProperty<bool> ExposeFlyoutDragHandleProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(ExposeFlyoutDragHandle), defaultValue: false);

        /// <summary>
        /// Defaults to true, so the footer is visible unless it is turned off.
        /// </summary>
        public static readonly StyledProperty<bool> IsFooterVisibleProperty =
            AvaloniaProperty.Register<DialogRoot, bool>(nameof(IsFooterVisible), defaultValue: true);

        /// <summary>
        /// Every wrapper below reads and writes only through its styled property, so style and
        /// binding priorities apply and change notifications are raised the same way as when the
        /// property is set directly.
        /// </summary>
        public ICommand ButtonPrimaryCommand
        {
            get => GetValue(ButtonPrimaryCommandProperty);
            set => SetValue(ButtonPrimaryCommandProperty, value);
        }

        public ICommand ButtonCancelCommand
        {
            get => GetValue(ButtonCancelCommandProperty);
            set => SetValue(ButtonCancelCommandProperty, value);
        }

        public ICommand ButtonCloseCommand
        {
            get => GetValue(ButtonCloseCommandProperty);
            set => SetValue(ButtonCloseCommandProperty, value);
        }

        public object ButtonPrimaryContent
        {
            get => GetValue(ButtonPrimaryContentProperty);
            set => SetValue(ButtonPrimaryContentProperty, value);
        }

        public object ButtonCancelContent
        {
            get => GetValue(ButtonCancelContentProperty);
            set => SetValue(ButtonCancelContentProperty, value);
        }

        public bool ButtonPrimaryHotkeyEnabled
        {
            get => GetValue(ButtonPrimaryHotkeyEnabledProperty);
            set => SetValue(ButtonPrimaryHotkeyEnabledProperty, value);
        }

        public bool ButtonCancelHotkeyEnabled
        {
            get => GetValue(ButtonCancelHotkeyEnabledProperty);
            set => SetValue(ButtonCancelHotkeyEnabledProperty, value);
        }

        public bool ButtonPrimaryEnabled
        {
            get => GetValue(ButtonPrimaryEnabledProperty);
            set => SetValue(ButtonPrimaryEnabledProperty, value);
        }

        public bool ButtonCancelEnabled
        {
            get => GetValue(ButtonCancelEnabledProperty);
            set => SetValue(ButtonCancelEnabledProperty, value);
        }

        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public object TitleBarContent
        {
            get => GetValue(TitleBarContentProperty);
            set => SetValue(TitleBarContentProperty, value);
        }

        public object FooterContent
        {
            get => GetValue(FooterContentProperty);
            set => SetValue(FooterContentProperty, value);
        }

        public ControlTemplate TitleBarTemplate
        {
            get => GetValue(TitleBarTemplateProperty);
            set => SetValue(TitleBarTemplateProperty, value);
        }

        public ControlTemplate FooterTemplate
        {
            get => GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        public bool CloseFlyoutOnCloseInvoked
        {
            get => GetValue(CloseFlyoutOnCloseInvokedProperty);
            set => SetValue(CloseFlyoutOnCloseInvokedProperty, value);
        }

        public bool CloseFlyoutOnPrimaryInvoked
        {
            get => GetValue(CloseFlyoutOnPrimaryInvokedProperty);
            set => SetValue(CloseFlyoutOnPrimaryInvokedProperty, value);
        }

        public bool CloseFlyoutOnCancelInvoked
        {
            get => GetValue(CloseFlyoutOnCancelInvokedProperty);
            set => SetValue(CloseFlyoutOnCancelInvokedProperty, value);
        }

        public bool ExposeFlyoutDragHandle
        {
            get => GetValue(ExposeFlyoutDragHandleProperty);
            set => SetValue(ExposeFlyoutDragHandleProperty, value);
        }

        public bool IsFooterVisible
        {
            get => GetValue(IsFooterVisibleProperty);
            set => SetValue(IsFooterVisibleProperty, value);
        }

        /// <summary>
        /// Read-only access to the TitleBar part; it is null before the first template is applied
        /// and when the template has no element named TitleBar.
        /// </summary>
        public Control TitleBarControl => _titleBarControl;

        /// <summary>
        /// Runs each time a template is applied to the control, which is the point where named
        /// parts of the new template can first be found.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Looks up the name in the template's own name scope, not the window's, so a TitleBar
            // element elsewhere in the tree is not picked up.
            _titleBarControl = e.NameScope.Find<Border>("TitleBar");
        }
    }
}
