/*
 * Keeps the per-element state behind the HotKey attached properties. A Definitions list is
 * attached to the element it is set on and detached when it is replaced. Setting a non-null
 * KeyGesture gives the element one AttachedHotKeyDefinition, which copies the element's command,
 * gesture and enabled state and follows later changes through the element's PropertyChanged event.
 * That definition is stored on the element and added to a shared list on a host: the enclosing
 * Menu for a MenuItem, otherwise the element itself. Clearing the gesture takes it out of the host
 * list, clears it from the element and disposes it. The host list is created and attached on first
 * use and detached once it is empty.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.LogicalTree;

namespace TelbeVo.XamlUtils
{
    // The accessors and change handlers of the HotKey attached properties, and the lifetime of the
    // per-element AttachedHotKeyDefinition, beside the state helpers in HotKey.cs.
    public partial class HotKey
    {
        /// <summary>
        /// Reading never returns null: when no list is set, an empty one is created and stored, so
        /// later reads return the same instance and markup can add items to it.
        /// </summary>
        public static HotKeyDefinitionList GetDefinitions(AvaloniaObject element)
        {
            var definitions = element.GetValue(DefinitionsProperty);
            if (definitions == null)
            {
                definitions = new HotKeyDefinitionList();
                element.SetValue(DefinitionsProperty, definitions);
            }

            return definitions;
        }

        public static void SetDefinitions(AvaloniaObject element, HotKeyDefinitionList value) =>
            element.SetValue(DefinitionsProperty, value);

        public static KeyGesture GetKeyGesture(AvaloniaObject element) => element.GetValue(KeyGestureProperty);

        public static void SetKeyGesture(AvaloniaObject element, KeyGesture value) =>
            element.SetValue(KeyGestureProperty, value);

        public static ICommand GetCommand(AvaloniaObject element) => element.GetValue(CommandProperty);

        public static void SetCommand(AvaloniaObject element, ICommand value) =>
            element.SetValue(CommandProperty, value);

        public static object GetCommandParameter(AvaloniaObject element) => element.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(AvaloniaObject element, object value) =>
            element.SetValue(CommandParameterProperty, value);

        public static bool GetIsEnabled(AvaloniaObject element) => element.GetValue(IsEnabledProperty);

        public static void SetIsEnabled(AvaloniaObject element, bool value) =>
            element.SetValue(IsEnabledProperty, value);

        public static bool GetOverrideMenuItemInputGesture(AvaloniaObject element) =>
            element.GetValue(OverrideMenuItemInputGestureProperty);

        public static void SetOverrideMenuItemInputGesture(AvaloniaObject element, bool value) =>
            element.SetValue(OverrideMenuItemInputGestureProperty, value);

        private static void OnDefinitionsChanged(AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            var oldDefinitions = e.OldValue.GetValueOrDefault();
            var newDefinitions = e.NewValue.GetValueOrDefault();
            // Setting the same list again does nothing, so that list is not detached and then
            // attached again.
            if (ReferenceEquals(oldDefinitions, newDefinitions))
                return;

            // The old list is always detached, but the new one is attached only when the sender is
            // a Visual; on any other sender it stays unattached.
            oldDefinitions?.Detach();
            if (newDefinitions != null && e.Sender is Visual visual)
                newDefinitions.Attach(visual);
        }

        private static void OnKeyGestureChanged(AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            if (e.Sender is not Visual visual)
                return;

            if (e.NewValue.GetValueOrDefault() != null)
            {
                // Only one definition per element: when the gesture changes from one non-null
                // value to another, the existing definition takes the new value through its own
                // property-change handler.
                if (visual.GetValue(_attachedDefinitionProperty) == null)
                    AddAttachedHotKeyDefinition(visual);
            }
            else
            {
                // A null gesture removes the definition; this does nothing when the element has
                // none.
                RemoveAttachedHotKeyDefinition(visual);
            }
        }

        // A menu item's hot key is hosted on the enclosing Menu, any other element hosts its own.
        private static Visual GetHost(Visual visual) =>
            visual is MenuItem menuItem ? menuItem.FindLogicalAncestorOfType<Menu>() ?? visual : visual;

        private static void AddAttachedHotKeyDefinition(Visual visual)
        {
            var definition = new AttachedHotKeyDefinition(visual);
            // The definition is stored on the element before it goes to the host, so a later null
            // gesture can find it and remove it.
            visual.SetValue(_attachedDefinitionProperty, definition);
            AddAttachedHotKeyDefinitionToHost(GetHost(visual), definition);
        }

        private static void RemoveAttachedHotKeyDefinition(Visual visual)
        {
            var definition = visual.GetValue(_attachedDefinitionProperty);
            if (definition == null)
                return;

            // Order matters: the definition leaves the host list first, then the element, and it
            // is disposed last so it stops listening to the element.
            RemoveAttachedHotKeyDefinitionFromHost(GetHost(visual), definition);
            visual.ClearValue(_attachedDefinitionProperty);
            definition.Dispose();
        }

        private static void AddAttachedHotKeyDefinitionToHost(Visual host, AttachedHotKeyDefinition definition)
        {
            var hostedDefinitions = host.GetValue(_hostedAttachedDefinitionsProperty);
            if (hostedDefinitions == null)
            {
                // There is one list per host, shared by all definitions hosted there, and it is
                // attached to the host only once, when it is created.
                hostedDefinitions = new HotKeyDefinitionList { AttachItemsLogically = false };
                host.SetValue(_hostedAttachedDefinitionsProperty, hostedDefinitions);
                hostedDefinitions.Attach(host);
            }

            hostedDefinitions.Add(definition);
        }

        private static void RemoveAttachedHotKeyDefinitionFromHost(Visual host, AttachedHotKeyDefinition definition)
        {
            var hostedDefinitions = host.GetValue(_hostedAttachedDefinitionsProperty);
            if (hostedDefinitions == null)
                return;

            hostedDefinitions.Remove(definition);
            // When the last definition is removed, the list is detached and the slot is cleared,
            // so the next add starts a new list.
            if (hostedDefinitions.Count == 0)
            {
                hostedDefinitions.Detach();
                host.SetValue(_hostedAttachedDefinitionsProperty, null);
            }
        }

        private sealed partial class AttachedHotKeyDefinition
        {
            /// <summary>
            /// The handler is subscribed before the three refreshes so that later changes are not
            /// missed, and the refreshes give the definition its current values from the start.
            /// </summary>
            public AttachedHotKeyDefinition(Visual parent)
            {
                _parent = parent;
                _parent.PropertyChanged += Parent_PropertyChanged;
                InvalidateCommandProperties();
                InvalidateKeyGesture();
                InvalidateIsEnabled();
            }

            public void Dispose()
            {
                // The element's event holds a reference to this definition until it is
                // unsubscribed here.
                _parent.PropertyChanged -= Parent_PropertyChanged;
            }

            private void Parent_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
            {
                // Every property change on the element goes to at most one refresh; any property
                // not listed is ignored.
                if (IsCommandRelated(e.Property))
                    InvalidateCommandProperties();
                else if (e.Property == HotKey.KeyGestureProperty)
                    InvalidateKeyGesture();
                else if (e.Property == HotKey.IsEnabledProperty || e.Property == InputElement.IsEnabledProperty
                         || e.Property == Visual.IsVisibleProperty)
                    InvalidateIsEnabled();
            }

            private bool IsCommandRelated(AvaloniaProperty property) =>
                property == Button.CommandProperty || property == Button.CommandParameterProperty
                || property == MenuItem.CommandProperty || property == MenuItem.CommandParameterProperty
                || property == HotKey.CommandProperty || property == HotKey.CommandParameterProperty;

            // The HotKey values come first; a Button or MenuItem fills in what they leave null.
            private void InvalidateCommandProperties()
            {
                var command = HotKey.GetCommand(_parent);
                var parameter = HotKey.GetCommandParameter(_parent);
                // Only a Button or MenuItem that is also an ICommandSource supplies fallbacks. For
                // example, with HotKey.Command null and Button.Command set, the button's command
                // is used; the parameter falls back on its own.
                if (_parent is (Button or MenuItem) and ICommandSource source)
                {
                    command ??= source.Command;
                    parameter ??= source.CommandParameter;
                }

                Command = command;
                CommandParameter = parameter;
            }

            private void InvalidateKeyGesture()
            {
                var gesture = HotKey.GetKeyGesture(_parent);
                KeyGesture = gesture;
                // The menu item's displayed InputGesture follows the hot key gesture, including
                // null, only while OverrideMenuItemInputGesture is true on that item.
                if (_parent is MenuItem menuItem && HotKey.GetOverrideMenuItemInputGesture(menuItem))
                    menuItem.InputGesture = gesture;
            }

            // A hidden element is disabled; an input element also needs its own IsEnabled.
            private void InvalidateIsEnabled()
            {
                var isEnabled = _parent.IsVisible;
                if (_parent is InputElement inputElement)
                    isEnabled &= inputElement.IsEnabled;
                // For example, a visible and enabled button with HotKey.IsEnabled false gives
                // false, and a hidden one gives false whatever its other flags are.
                IsEnabled = isEnabled && HotKey.GetIsEnabled(_parent);
            }
        }
    }
}
