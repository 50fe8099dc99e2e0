/*
 * Describes one keyboard shortcut as a styled element, so XAML can set and bind its key gesture,
 * command, parameter and enabled flag. HotKeyTriggerHook reads these properties on each key press
 * and watches KeyGesture for changes. HotKeyDefinitionList creates one hook for each definition.
 */
using Avalonia;
using Avalonia.Input;
using System.Windows.Input;

namespace TelbeVo.XamlUtils
{
    public class HotKeyDefinition : StyledElement
    {
        public static readonly StyledProperty<KeyGesture> KeyGestureProperty =
            AvaloniaProperty.Register<HotKeyDefinition, KeyGesture>(nameof(KeyGesture));

        public static readonly StyledProperty<ICommand> CommandProperty =
            AvaloniaProperty.Register<HotKeyDefinition, ICommand>(nameof(Command));

        public static readonly StyledProperty<object> CommandParameterProperty =
            AvaloniaProperty.Register<HotKeyDefinition, object>(nameof(CommandParameter));

        /// <summary>
        /// The default is true, so a definition fires unless IsEnabled is set or bound to false.
        /// </summary>
        public static readonly StyledProperty<bool> IsEnabledProperty =
            AvaloniaProperty.Register<HotKeyDefinition, bool>(nameof(IsEnabled), true);

        public KeyGesture KeyGesture
        {
            get => GetValue(KeyGestureProperty);
            set => SetValue(KeyGestureProperty, value);
        }

        public ICommand Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool IsEnabled
        {
            get => GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }
    }
}
