/*
 * Connects one HotKeyDefinition to the key-down events of the window that holds a visual, and runs
 * the definition's command when its gesture is pressed. The constructor subscribes to visual-tree
 * attach and detach, so the key handler sits on the current TopLevel while the visual is in the
 * tree and is removed when it leaves. Dispose undoes every subscription. A change to the
 * definition's KeyGesture recomputes whether the shortcut may fire while typing in a TextBox. A
 * key press must pass IgnoreHotKeyForSource and CanExecuteForEvent before the command runs.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using ViewModels.Utils;

#nullable enable

namespace TelbeVo.XamlUtils
{
    public sealed class HotKeyTriggerHook : IDisposable
    {
        /// <summary>
        /// This is non-null exactly while the handler is registered. It guards against registering
        /// twice and remembers which TopLevel to unregister from.
        /// </summary>
        private TopLevel? _attachedTop;

        private bool _canExecuteWhenTyping;

        private readonly Visual _associatedObject;

        private readonly HotKeyDefinition _definition;

        public HotKeyTriggerHook(Visual associatedObject, HotKeyDefinition definition)
        {
            _associatedObject = associatedObject;
            _definition = definition;

            AssociatedObject.AttachedToVisualTree += AssociatedObject_AttachedToVisualTree;
            AssociatedObject.DetachedFromVisualTree += AssociatedObject_DetachedFromVisualTree;

            // The attach event does not fire for a visual that is already in the tree, so in that
            // case setup runs here directly.
            if (AssociatedObject.GetVisualRoot() != null)
            {
                SetupHotKeyTrigger();
            }

            Definition.PropertyChanged += SourceDefinition_PropertyChanged;
            InvalidateCanExecuteWhenTyping();
        }

        public Visual AssociatedObject => _associatedObject;

        public HotKeyDefinition Definition => _definition;

        public KeyGesture KeyGesture => Definition.KeyGesture;

        public void Dispose()
        {
            AssociatedObject.AttachedToVisualTree -= AssociatedObject_AttachedToVisualTree;
            AssociatedObject.DetachedFromVisualTree -= AssociatedObject_DetachedFromVisualTree;
            Definition.PropertyChanged -= SourceDefinition_PropertyChanged;
            ReleaseHotKeyTrigger();
        }

        private void AssociatedObject_AttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            SetupHotKeyTrigger();
        }

        private void AssociatedObject_DetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            ReleaseHotKeyTrigger();
        }

        private void SourceDefinition_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property == HotKeyDefinition.KeyGestureProperty)
            {
                InvalidateCanExecuteWhenTyping();
            }
        }

        private void SetupHotKeyTrigger()
        {
            if (_attachedTop != null)
            {
                return;
            }

            var topLevel = TopLevel.GetTopLevel(AssociatedObject);
            if (topLevel == null)
            {
                return;
            }

            topLevel.AddHandler(InputElement.KeyDownEvent, TopLevel_KeyDownEvent, RoutingStrategies.Bubble);
            _attachedTop = topLevel;
        }

        private void ReleaseHotKeyTrigger()
        {
            if (_attachedTop == null)
            {
                return;
            }

            _attachedTop.RemoveHandler(InputElement.KeyDownEvent, TopLevel_KeyDownEvent);
            _attachedTop = null;
        }

        private void InvalidateCanExecuteWhenTyping()
        {
            // True for shortcuts that use Control (Meta on macOS) or a function key from F1 to
            // F24. For example, Ctrl+S or F5 still fire inside a TextBox, while a plain Delete
            // does not.
            _canExecuteWhenTyping =
                KeyGesture.KeyModifiers.HasFlag(OperatingSystem.IsMacOS() ? KeyModifiers.Meta : KeyModifiers.Control)
                || (KeyGesture.Key >= Key.F1 && KeyGesture.Key <= Key.F24);
        }

        private bool IgnoreHotKeyForSource(object? source)
        {
            if (source is TextBox)
            {
                return !_canExecuteWhenTyping;
            }

            return false;
        }

        private bool CanExecuteForEvent(KeyEventArgs e)
        {
            if (!Definition.IsEnabled || !KeyGesture.Matches(e) || !AssociatedObject.IsEffectivelyVisible)
            {
                return false;
            }

            // A disabled input element, or one inside a disabled parent, suppresses its shortcuts.
            if (AssociatedObject is InputElement inputElement)
            {
                return inputElement.IsEffectivelyEnabled;
            }

            return true;
        }

        private void TopLevel_KeyDownEvent(object? sender, KeyEventArgs e)
        {
            if (e.Handled || IgnoreHotKeyForSource(e.Source) || !CanExecuteForEvent(e))
            {
                return;
            }

            if (Definition.Command != null)
            {
                // The command receives a HotKeyCommandArgs that wraps the parameter, not the raw
                // CommandParameter.
                var args = new HotKeyCommandArgs(Definition.CommandParameter);
                Definition.Command.Execute(args);
                e.Handled = true;
            }
            else
            {
                // With no command, the matching key is still marked handled, so it is consumed
                // here.
                e.Handled = true;
            }
        }
    }
}
