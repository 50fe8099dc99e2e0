/*
 * Registers the attached properties that let XAML put key gestures, commands and definition lists
 * on visuals, and handles their changes as a set of small static steps. Every step shares the ref
 * integers nextState, status and reserved. A branching step turns a null, equality or type check
 * into a flag of 0 or 1 and writes nextState as flag times a stride plus a base, while a finishing
 * step sets status. A Definitions change compares the new list with the old one, detaches the old
 * list and attaches the new list to the sender. A KeyGesture change on a visual adds or removes a
 * per-visual AttachedHotKeyDefinition, which is hosted in a hidden list either on a logical Menu
 * ancestor of a MenuItem or on the visual itself.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Reactive;

namespace TelbeVo.XamlUtils
{
    public partial class HotKey
    {
        /// <summary>
        /// Holds an explicit list of hot key definitions on a visual. Its Changed observable is
        /// subscribed in the static constructor, and the CompareDefinitionValues to
        /// AttachNewDefinitions steps then detach the old list and attach the new one to the
        /// sender.
        /// </summary>
        public static readonly AttachedProperty<HotKeyDefinitionList> DefinitionsProperty;
        /// <summary>
        /// Holds a gesture set directly on a visual. CompareGestureValues and CheckNewGesture test
        /// the old and new values for null, and AddDefinitionForGesture or
        /// RemoveDefinitionForGesture then creates or drops that visual's AttachedHotKeyDefinition.
        /// </summary>
        public static readonly AttachedProperty<Avalonia.Input.KeyGesture> KeyGestureProperty;
        /// <summary>
        /// AttachedHotKeyDefinition.ReadCommandSettings reads this from its parent, but the
        /// parent's own ICommandSource command can replace it.
        /// </summary>
        public static readonly AttachedProperty<ICommand> CommandProperty;
        /// <summary>
        /// Read together with CommandProperty by ReadCommandSettings. ApplySourceCommand replaces
        /// it with the parent's ICommandSource parameter.
        /// </summary>
        public static readonly AttachedProperty<object> CommandParameterProperty;
        /// <summary>
        /// Defaults to true, so a visual with only a KeyGesture still counts as enabled.
        /// CheckHotKeyIsEnabled reads it alongside visibility and InputElement.IsEnabled.
        /// </summary>
        public static readonly AttachedProperty<bool> IsEnabledProperty;
        /// <summary>
        /// Registered for MenuItem hosts only, with a default of true. CheckOverrideInputGesture
        /// reads it before ApplyInputGesture writes the gesture into MenuItem.InputGesture.
        /// </summary>
        public static readonly AttachedProperty<bool> OverrideMenuItemInputGestureProperty;
        /// <summary>
        /// Per-visual slot for the definition created from KeyGesture. It is set by
        /// CreateAttachedDefinition and cleared to null by DisposeAttachedDefinition before that
        /// definition is disposed.
        /// </summary>
        private static readonly AttachedProperty<AttachedHotKeyDefinition> _attachedDefinitionProperty;
        /// <summary>
        /// Hidden list kept on a host, which is a Menu or the visual itself, and holds the attached
        /// definitions hosted there. CreateHostedDefinitions creates it on the first add, and
        /// ClearHostedDefinitions removes it once RemoveFromHostedDefinitions leaves it empty.
        /// </summary>
        private static readonly AttachedProperty<HotKeyDefinitionList> _hostedAttachedDefinitionsProperty;
        private static nint[] _stateTable;

        /// <summary>
        /// Registers every property before the Changed subscriptions at the end, which need
        /// DefinitionsProperty and KeyGestureProperty to be non-null.
        /// </summary>
        static HotKey()
        {
            DefinitionsProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, HotKeyDefinitionList>(
                    "Definitions");
            KeyGestureProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, Avalonia.Input.KeyGesture>(
                    "KeyGesture");
            CommandProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, ICommand>("Command");
            CommandParameterProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, object>("CommandParameter");
            // The explicit default of true differs from the bool default of false that the other
            // bool registrations would otherwise get.
            IsEnabledProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, bool>("IsEnabled", true);
            // Uses MenuItem as the host type, unlike the Visual used by the other registrations.
            OverrideMenuItemInputGestureProperty =
                AvaloniaProperty.RegisterAttached<HotKey, MenuItem, bool>("OverrideMenuItemInputGesture",
                    true);
            _attachedDefinitionProperty = AvaloniaProperty.RegisterAttached<HotKey, Visual, AttachedHotKeyDefinition>(
                "::internal_HotKeyAttachedDefinition");
            _hostedAttachedDefinitionsProperty =
                AvaloniaProperty.RegisterAttached<HotKey, Visual, HotKeyDefinitionList>(
                    "::internal_HotKeyHostedAttachedDefinitions");
            // A Changed observable on the property itself fires for every object the property
            // changes on, so this one subscription covers all visuals. No subscription token is
            // kept.
            DefinitionsProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList>>(OnDefinitionsChanged));
            KeyGestureProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<Avalonia.Input.KeyGesture>>(OnKeyGestureChanged));
        }

        /// <summary>
        /// Runs when ReadHostedDefinitionsForAdd found no list on the host. The new list is stored
        /// on the host first, then attached to it, and only then given the definition, so the first
        /// definition enters a list that is already attached.
        /// </summary>
        private static void CreateHostedDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            // AttachItemsLogically is turned off for this hidden list. CreateDefinitions leaves
            // the property at its initial value.
            HotKeyDefinitionList list = new HotKeyDefinitionList
            {
                AttachItemsLogically = false
            };
            hostedDefinitions = list;
            // Storing the list before Attach means a later ReadHostedDefinitionsForAdd on the same
            // host finds it and goes to AddToHostedDefinitions instead of creating a second list.
            host.SetValue(_hostedAttachedDefinitionsProperty, hostedDefinitions);
            hostedDefinitions.Attach(host);
            hostedDefinitions.Add(definition);
            status = 0;
        }

        private static void FinishHostedDefinitionAdd(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            status = 0;
        }

        private static KeyGesture ReadKeyGesture(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element)
        {
            KeyGesture gesture = element.GetValue(KeyGestureProperty);
            status = 0;
            return gesture;
        }

        private static void WriteCommandParameter(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, object commandParameter)
        {
            element.SetValue(CommandParameterProperty, commandParameter);
            status = 0;
        }

        /// <summary>
        /// Runs when ReadDefinitions found no list. The new list is created and then stored through
        /// SetValue, which raises DefinitionsProperty.Changed, so the change steps attach the list
        /// to the element before it is returned.
        /// </summary>
        private static HotKeyDefinitionList CreateDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList definitions, AvaloniaObject element)
        {
            HotKeyDefinitionList list = new();
            definitions = list;
            element.SetValue(DefinitionsProperty, definitions);
            HotKeyDefinitionList result = definitions;
            // Both this step and ReturnDefinitions, the two steps that return a list, set status
            // to 3. The plain setters and getters set 0.
            status = 3;
            return result;
        }

        private static void WriteKeyGesture(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, KeyGesture keyGesture)
        {
            element.SetValue(KeyGestureProperty, keyGesture);
            status = 0;
        }

        private static void WriteOverrideMenuItemInputGesture(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, bool value)
        {
            element.SetValue(OverrideMenuItemInputGestureProperty, value);
            status = 0;
        }

        /// <summary>
        /// Detaches the old list from the visual it was attached to, then makes the same null test
        /// on the new list as CheckNewDefinitions. This way the paths for a null old list and a
        /// non-null old list meet again at 20 or 21.
        /// </summary>
        private static void DetachOldDefinitions(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            oldDefinitions.Detach();
            int flag = newDefinitions != null ? 0 : 1;
            // A non-null new list gives flag 0 and nextState 20; a null new list gives 21.
            nextState = flag * 1 + 20;
        }

        private static void WriteIsEnabled(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
            status = 0;
        }

        /// <summary>
        /// A visual with no stored definition gives 35, and one with a definition gives 36. The
        /// flag sense is the reverse of ReadAttachedDefinitionForAdd.
        /// </summary>
        private static void ReadAttachedDefinitionForRemoval(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            AttachedHotKeyDefinition attached = visual.GetValue(_attachedDefinitionProperty);
            definition = attached;
            int flag = definition == null ? 0 : 1;
            nextState = flag * 1 + 35;
        }

        /// <summary>
        /// Searches the MenuItem's logical ancestors again instead of reusing a stored host, so the
        /// Menu found depends on the tree at removal time. A found Menu gives 38; no Menu gives 39,
        /// the same value a non-MenuItem visual reaches in DisposeAttachedDefinition.
        /// </summary>
        private static void FindMenuForRemoval(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            Menu found = menuItem.FindLogicalAncestorOfType<Menu>();
            menu = found;
            int flag = menu != null ? 0 : 1;
            nextState = flag * 1 + 38;
        }

        /// <summary>
        /// Removes the definition, then tests the count after removal: an empty list gives 46 and a
        /// non-empty list gives 47. ClearHostedDefinitions is the step that detaches the list and
        /// clears the host's slot.
        /// </summary>
        private static void RemoveFromHostedDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            hostedDefinitions.Remove(definition);
            int flag = hostedDefinitions.Count == 0 ? 0 : 1;
            nextState = flag * 1 + 46;
        }

        /// <summary>
        /// Passes the Menu, not the MenuItem, as host, so the MenuItem's definition lives in the
        /// Menu's hidden list.
        /// </summary>
        private static void AddToMenuHost(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            AddAttachedHotKeyDefinitionToHost(menu, definition);
            status = 0;
        }

        private static void FinishAttachedDefinitionAdd(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            status = 0;
        }

        private static ICommand ReadCommand(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element)
        {
            ICommand command = element.GetValue(CommandProperty);
            status = 0;
            return command;
        }

        private static bool ReadOverrideMenuItemInputGesture(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element)
        {
            bool value = element.GetValue(OverrideMenuItemInputGestureProperty);
            status = 0;
            return value;
        }

        /// <summary>
        /// A host with no hidden list gives 44 and one with a list gives 45, so removing from a
        /// host that never received a definition takes its own branch.
        /// </summary>
        private static void ReadHostedDefinitionsForRemoval(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            HotKeyDefinitionList list = host.GetValue(_hostedAttachedDefinitionsProperty);
            hostedDefinitions = list;
            int flag = hostedDefinitions == null ? 0 : 1;
            nextState = flag * 1 + 44;
        }

        /// <summary>
        /// A missing list gives 41 and an existing list gives 42. CreateHostedDefinitions handles
        /// the first case and AddToHostedDefinitions the second.
        /// </summary>
        private static void ReadHostedDefinitionsForAdd(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            HotKeyDefinitionList list = host.GetValue(_hostedAttachedDefinitionsProperty);
            hostedDefinitions = list;
            int flag = hostedDefinitions == null ? 0 : 1;
            nextState = flag * 1 + 41;
        }

        private static void AddToHostedDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            hostedDefinitions.Add(definition);
            status = 0;
        }

        private static void FinishAttachedDefinitionRemoval(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            status = 0;
        }

        /// <summary>
        /// Unwraps the new BindingValue and the old Optional with GetValueOrDefault, so an unset
        /// value on either side becomes null before the two are compared. Equal values give 16 and
        /// different values give 17. For example, setting the same list instance again, or clearing
        /// an already unset value, both give 16.
        /// </summary>
        private static void CompareDefinitionValues(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            // The unwrapped values are also kept in the ref parameters so that
            // CheckOldDefinitions, DetachOldDefinitions, CheckNewDefinitions and
            // AttachNewDefinitions can read them without touching the event again.
            BindingValue<HotKeyDefinitionList> binding = e.NewValue;
            newBinding = binding;
            HotKeyDefinitionList newValue = newBinding.GetValueOrDefault();
            newDefinitions = newValue;
            Optional<HotKeyDefinitionList> optional = e.OldValue;
            oldOptional = optional;
            HotKeyDefinitionList oldValue = oldOptional.GetValueOrDefault();
            oldDefinitions = oldValue;
            int flag = newDefinitions == oldDefinitions
                ? 0
                : 1;
            nextState = flag * 1 + 16;
        }

        private static void WriteCommand(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, ICommand command)
        {
            element.SetValue(CommandProperty, command);
            status = 0;
        }

        private static void FinishDefinitionsChanged(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            status = 0;
        }

        /// <summary>
        /// Detaches the list before clearing the host's slot, so the host ends with no list. The
        /// next add on this host then goes through CreateHostedDefinitions and builds a fresh one.
        /// </summary>
        private static void ClearHostedDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            hostedDefinitions.Detach();
            host.SetValue(_hostedAttachedDefinitionsProperty, null);
            status = 0;
        }

        private static void AddDefinitionForGesture(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            AddAttachedHotKeyDefinition(visual);
            status = 0;
        }

        /// <summary>
        /// Used when the visual is not a MenuItem or has no Menu ancestor, mirroring AddToSelfHost
        /// on the add path.
        /// </summary>
        private static void RemoveFromSelfHost(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            RemoveAttachedHotKeyDefinitionFromHost(visual, definition);
            status = 0;
        }

        /// <summary>
        /// Returns the list that ReadDefinitions found, with no SetValue, so no change notification
        /// is raised on this path.
        /// </summary>
        private static HotKeyDefinitionList ReturnDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList definitions, AvaloniaObject element)
        {
            HotKeyDefinitionList result = definitions;
            status = 3;
            return result;
        }

        private static void FinishKeyGestureChanged(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            status = 0;
        }

        private static void RemoveDefinitionForGesture(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            RemoveAttachedHotKeyDefinition(visual);
            status = 0;
        }

        private static object ReadCommandParameter(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element)
        {
            object parameter = element.GetValue(CommandParameterProperty);
            status = 0;
            return parameter;
        }

        /// <summary>
        /// Clears the visual's slot before calling Dispose, so the stored property never holds a
        /// definition that is already disposed. It then picks the host branch with a stride of 2: a
        /// MenuItem gives 37 and any other visual gives 39.
        /// </summary>
        private static void DisposeAttachedDefinition(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            visual.SetValue(_attachedDefinitionProperty, null);
            definition.Dispose();
            MenuItem item = visual as MenuItem;
            menuItem = item;
            int flag = menuItem != null ? 0 : 1;
            nextState = flag * 2 + 37;
        }

        private static void RemoveFromMenuHost(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            RemoveAttachedHotKeyDefinitionFromHost(menu, definition);
            status = 0;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null element before reading. A null list gives 1,
        /// which leads to CreateDefinitions, and an existing list gives 2.
        /// </summary>
        private static HotKeyDefinitionList ReadDefinitions(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList definitions, AvaloniaObject element)
        {
            ArgumentNullException.ThrowIfNull(element);
            HotKeyDefinitionList list = element.GetValue(DefinitionsProperty);
            definitions = list;
            int flag = definitions == null ? 0 : 1;
            nextState = flag * 1 + 1;
            // The list is handed on through the definitions ref, and CreateDefinitions or
            // ReturnDefinitions returns it. This step's own return value is the default null.
            HotKeyDefinitionList result = default;
            return result;
        }

        /// <summary>
        /// Checks for null before SetValue. Setting a new list raises the Definitions change steps,
        /// which detach the previous list.
        /// </summary>
        private static void WriteDefinitions(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element, HotKeyDefinitionList definitions)
        {
            ArgumentNullException.ThrowIfNull(element);
            element.SetValue(DefinitionsProperty, definitions);
            status = 0;
        }

        private static void AddToSelfHost(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            AddAttachedHotKeyDefinitionToHost(visual, definition);
            status = 0;
        }

        /// <summary>
        /// Attaches the new list to the sender. The cast throws InvalidCastException if the sender
        /// is not a Visual.
        /// </summary>
        private static void AttachNewDefinitions(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            newDefinitions.Attach((Visual)e.Sender);
            status = 0;
        }

        /// <summary>
        /// Caches the sender as a Visual for the add and remove steps. A non-null new gesture gives
        /// 26 and a null one gives 27.
        /// </summary>
        private static void ReadGestureSender(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            Visual sender = (Visual)e.Sender;
            visual = sender;
            int flag = newGesture != null ? 0 : 1;
            nextState = flag * 1 + 26;
        }

        private static void SkipUnchangedDefinitions(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            status = 0;
        }

        /// <summary>
        /// Reached when the old gesture was non-null. A non-null new gesture gives 24 and a null
        /// one gives 25, the same value CompareGestureValues picks for a null old gesture.
        /// </summary>
        private static void CheckNewGesture(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            nextState =
                (newGesture != null ? 0 : 1) * 1 + 24;
        }

        private static void FinishHostedDefinitionRemoval(ref int nextState, ref int status, ref int reserved,
            ref HotKeyDefinitionList hostedDefinitions, Visual host, AttachedHotKeyDefinition definition)
        {
            status = 0;
        }

        /// <summary>
        /// Creates the definition for the visual and stores it before choosing a host, so the
        /// removal path can later find it through _attachedDefinitionProperty. A MenuItem gives 31
        /// and any other visual gives 33.
        /// </summary>
        private static void CreateAttachedDefinition(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            AttachedHotKeyDefinition attached =
                new AttachedHotKeyDefinition(visual);
            definition = attached;
            visual.SetValue(_attachedDefinitionProperty, definition);
            MenuItem item =
                visual as MenuItem;
            menuItem = item;
            int flag =
                menuItem != null ? 0 : 1;
            nextState = flag * 2 + 31;
        }

        /// <summary>
        /// A non-null new list gives 20 and a null one gives 21, the same pair DetachOldDefinitions
        /// chooses from.
        /// </summary>
        private static void CheckNewDefinitions(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            int flag =
                newDefinitions != null ? 0 : 1;
            nextState = flag * 1 + 20;
        }

        /// <summary>
        /// A non-null old list gives 18, so it can be detached first, and a null old list gives 19.
        /// </summary>
        private static void CheckOldDefinitions(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<HotKeyDefinitionList> newBinding, ref HotKeyDefinitionList newDefinitions,
            ref Optional<HotKeyDefinitionList> oldOptional, ref HotKeyDefinitionList oldDefinitions,
            AvaloniaPropertyChangedEventArgs<HotKeyDefinitionList> e)
        {
            nextState =
                (oldDefinitions != null ? 0 : 1) * 1 + 18;
        }

        /// <summary>
        /// An existing definition gives 29 and a missing one gives 30, so a visual whose gesture
        /// changes between two non-null values keeps its current definition instead of getting a
        /// second one.
        /// </summary>
        private static void ReadAttachedDefinitionForAdd(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            AttachedHotKeyDefinition attached =
                visual.GetValue(_attachedDefinitionProperty);
            definition = attached;
            int flag =
                definition != null ? 0 : 1;
            nextState = flag * 1 + 29;
        }

        /// <summary>
        /// A found Menu gives 32. No Menu gives 33, the same value CreateAttachedDefinition gives a
        /// visual that is not a MenuItem, so both cases join the same host branch.
        /// </summary>
        private static void FindMenuForAdd(ref int nextState, ref int status, ref int reserved,
            ref AttachedHotKeyDefinition definition, ref MenuItem menuItem, ref Menu menu, Visual visual)
        {
            Menu found = menuItem.FindLogicalAncestorOfType<Menu>();
            menu = found;
            int flag = menu != null ? 0 : 1;
            nextState = flag * 1 + 32;
        }

        /// <summary>
        /// Caches the unwrapped new gesture for CheckNewGesture and ReadGestureSender, then
        /// branches on the old value with a stride of 2. For example, a non-null old gesture gives
        /// 23 and a null or unset one gives 25.
        /// </summary>
        private static void CompareGestureValues(ref int nextState, ref int status, ref int reserved,
            ref BindingValue<KeyGesture> newBinding, ref KeyGesture newGesture,
            ref Optional<KeyGesture> oldOptional, ref Visual visual, AvaloniaPropertyChangedEventArgs<KeyGesture> e)
        {
            BindingValue<KeyGesture> binding = e.NewValue;
            newBinding = binding;
            KeyGesture gesture = newBinding.GetValueOrDefault();
            newGesture = gesture;
            Optional<Avalonia.Input.KeyGesture> optional = e.OldValue;
            oldOptional = optional;
            int flag = oldOptional.GetValueOrDefault() != null
                ? 0
                : 1;
            nextState = flag * 2 + 23;
        }

        private static bool ReadIsEnabled(ref int nextState, ref int status, ref int reserved,
            AvaloniaObject element)
        {
            bool value = element.GetValue(IsEnabledProperty);
            status = 0;
            return value;
        }

        private sealed partial class AttachedHotKeyDefinition : HotKeyDefinition, IDisposable
        {

            /// <summary>
            /// The visual this definition was created for. Its HotKey properties, visibility,
            /// InputElement state and command source supply the definition's values, and its
            /// PropertyChanged event is unsubscribed in DetachFromParent.
            /// </summary>
            private readonly Visual _parent;
            private static nint[] _stateTable;

            /// <summary>
            /// Reads the HotKey command and parameter from the parent first, then tests whether the
            /// parent is an ICommandSource with a stride of 6. For example, a Button parent gives
            /// 12 and a plain visual gives 18.
            /// </summary>
            private static void ReadCommandSettings(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                ICommand hotKeyCommand = HotKey.GetCommand(definition._parent);
                command = hotKeyCommand;
                object hotKeyParameter = HotKey.GetCommandParameter(definition._parent);
                parameter = hotKeyParameter;
                ICommandSource source = definition._parent as ICommandSource;
                commandSource = source;
                int flag = commandSource != null ? 0 : 1;
                nextState = flag * 6 + 12;
            }

            private static void FinishKeyGestureUpdate(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                status = 0;
            }

            /// <summary>
            /// Asks IsCommandRelated about the changed property: a related property gives 3 and any
            /// other gives 4, which leads on to CheckKeyGestureChange.
            /// </summary>
            private static void CheckCommandRelated(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                nextState =
                    (definition.IsCommandRelated(e.Property) ? 0 : 1) * 1 + 3;
            }

            /// <summary>
            /// Starts the enabled value from the parent's IsVisible. An InputElement parent gives
            /// 22 and any other visual gives 23, the same pair ReadHiddenState chooses from.
            /// </summary>
            private static void ReadVisibility(ref int nextState, ref int status, ref int reserved,
                ref bool isEnabled, ref InputElement inputElement, AttachedHotKeyDefinition definition)
            {
                bool visible = definition._parent.IsVisible;
                isEnabled = visible;
                InputElement element = definition._parent as InputElement;
                inputElement = element;
                int flag = inputElement != null ? 0 : 1;
                nextState = flag * 1 + 22;
            }

            /// <summary>
            /// First test of the command-related chain. A match gives 36 and a miss gives 31; the
            /// following tests move through 32, 33, 34 and 35 on a miss, and every match gives 36.
            /// The bool returned here is the default.
            /// </summary>
            private static bool IsButtonCommand(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                nextState =
                    (property == Button.CommandProperty ? 1 : 0) * 5 + 31;
                bool result = default;
                return result;
            }

            /// <summary>
            /// A HotKey.IsEnabled change gives 9, the value CheckInputIsEnabledChange and
            /// CheckVisibilityChange also give on a match. Any other property gives 7.
            /// </summary>
            private static void CheckIsEnabledChange(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                nextState =
                    (e.Property == HotKey.IsEnabledProperty ? 1 : 0) * 2 + 7;
            }

            /// <summary>
            /// With the override flag true the result is 28. With it false the result is 29, the
            /// same value a parent that is not a MenuItem reaches, so the MenuItem's InputGesture
            /// is left as it was.
            /// </summary>
            private static void CheckOverrideInputGesture(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                int flag = menuItem.GetValue(HotKey.OverrideMenuItemInputGestureProperty) ? 0 : 1;
                nextState = flag * 1 + 28;
            }

            /// <summary>
            /// Last test in the chain, and the only one that returns its result directly with
            /// status set, instead of writing nextState.
            /// </summary>
            private static bool IsHotKeyCommandParameter(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                bool result = property == HotKey.CommandParameterProperty;
                status = 0;
                return result;
            }

            /// <summary>
            /// A change to Visual.IsVisible gives 9, which joins the two IsEnabled checks. Any
            /// other property gives 10.
            /// </summary>
            private static void CheckVisibilityChange(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                nextState =
                    (e.Property == Visual.IsVisibleProperty ? 0 : 1) * 1 + 9;
            }

            /// <summary>
            /// A non-null gesture gives 25 and a null one gives 26.
            /// </summary>
            private static void ReadKeyGesture(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                KeyGesture hotKeyGesture = HotKey.GetKeyGesture(definition._parent);
                gesture = hotKeyGesture;
                int flag = gesture != null ? 0 : 1;
                nextState = flag * 1 + 25;
            }

            /// <summary>
            /// Copies the definition's gesture into the MenuItem so the menu displays it. This runs
            /// only when the override flag was true.
            /// </summary>
            private static void ApplyInputGesture(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                menuItem.InputGesture = gesture;
                status = 0;
            }

            /// <summary>
            /// Takes the command from the parent's ICommandSource in place of the HotKey command.
            /// It then makes the same parameter test as CheckHotKeyCommandParameter: a null
            /// parameter gives 17 and any other value gives 18.
            /// </summary>
            private static void ReadSourceCommand(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                ICommand sourceCommand = commandSource.Command;
                command = sourceCommand;
                int flag = parameter == null ? 0 : 1;
                nextState = flag * 1 + 17;
            }

            private static void RefreshKeyGesture(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                definition.InvalidateKeyGesture();
                status = 0;
            }

            /// <summary>
            /// The parent is not visible here, so the enabled value starts as false. The same
            /// InputElement test as ReadVisibility follows, giving 22 or 23.
            /// </summary>
            private static void ReadHiddenState(ref int nextState, ref int status, ref int reserved,
                ref bool isEnabled, ref InputElement inputElement, AttachedHotKeyDefinition definition)
            {
                bool enabled = false;
                isEnabled = enabled;
                InputElement element = definition._parent as InputElement;
                inputElement = element;
                int flag = inputElement != null ? 0 : 1;
                nextState = flag * 1 + 22;
            }

            /// <summary>
            /// A KeyGesture change gives 5 and any other property gives 6.
            /// </summary>
            private static void CheckKeyGestureChange(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                nextState =
                    (e.Property == HotKey.KeyGestureProperty ? 0 : 1) * 1 + 5;
            }

            private static void RefreshIsEnabled(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                definition.InvalidateIsEnabled();
                status = 0;
            }

            /// <summary>
            /// ANDs the value built so far with the parent's InputElement.IsEnabled. For example, a
            /// visible parent with HotKey.IsEnabled true but InputElement.IsEnabled false gives
            /// false.
            /// </summary>
            private static void ApplyCombinedIsEnabled(ref int nextState, ref int status, ref int reserved,
                ref bool isEnabled, ref InputElement inputElement, AttachedHotKeyDefinition definition)
            {
                isEnabled &= inputElement.IsEnabled;
                definition.IsEnabled = isEnabled;
                status = 0;
            }

            /// <summary>
            /// A match gives 36 like the other tests, and a miss moves on to 32.
            /// </summary>
            private static bool IsButtonCommandParameter(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                nextState =
                    (property == Button.CommandParameterProperty ? 1 : 0) * 4 + 32;
                bool result = default;
                return result;
            }

            /// <summary>
            /// An InputElement.IsEnabled change gives 9 and any other property gives 8.
            /// </summary>
            private static void CheckInputIsEnabledChange(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                nextState =
                    (e.Property == InputElement.IsEnabledProperty ? 1 : 0) * 1 + 8;
            }

            /// <summary>
            /// A true HotKey.IsEnabled gives 20 and a false one gives 21.
            /// </summary>
            private static void CheckHotKeyIsEnabled(ref int nextState, ref int status, ref int reserved,
                ref bool isEnabled, ref InputElement inputElement, AttachedHotKeyDefinition definition)
            {
                int flag = HotKey.GetIsEnabled(definition._parent) ? 0 : 1;
                nextState = flag * 1 + 20;
            }

            private static void FinishPropertyChanged(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                status = 0;
            }

            private static void ApplyCommand(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                definition.Command = command;
                definition.CommandParameter = parameter;
                status = 0;
            }

            /// <summary>
            /// Overwrites the parameter read from HotKey.CommandParameter with the source's own
            /// CommandParameter before both values are stored.
            /// </summary>
            private static void ApplySourceCommand(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                object sourceParameter = commandSource.CommandParameter;
                parameter = sourceParameter;
                definition.Command = command;
                definition.CommandParameter = parameter;
                status = 0;
            }

            /// <summary>
            /// A match gives 36 and a miss moves on to 34.
            /// </summary>
            private static bool IsMenuItemCommand(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                nextState =
                    (property == MenuItem.CommandProperty ? 1 : 0) * 3 + 33;
                bool result = default;
                return result;
            }

            /// <summary>
            /// A null HotKey parameter gives 17 and a non-null one gives 18.
            /// </summary>
            private static void CheckHotKeyCommandParameter(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                int flag = parameter == null ? 0 : 1;
                nextState = flag * 1 + 17;
            }

            /// <summary>
            /// Stores the gesture on the definition before checking whether the parent is a
            /// MenuItem. A MenuItem gives 27 and any other visual gives 29.
            /// </summary>
            private static void ApplyKeyGesture(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                definition.KeyGesture = gesture;
                MenuItem item = definition._parent as MenuItem;
                menuItem = item;
                int flag = menuItem != null ? 0 : 1;
                nextState = flag * 2 + 27;
            }

            /// <summary>
            /// Makes the same MenuItem test as ApplyKeyGesture without writing a gesture, giving 27
            /// or 29.
            /// </summary>
            private static void ReadMenuItemParent(ref int nextState, ref int status, ref int reserved,
                ref KeyGesture gesture, ref MenuItem menuItem, AttachedHotKeyDefinition definition)
            {
                MenuItem item = definition._parent as MenuItem;
                menuItem = item;
                int flag = menuItem != null ? 0 : 1;
                nextState = flag * 2 + 27;
            }

            /// <summary>
            /// A match gives 36 and a miss moves on to 35.
            /// </summary>
            private static bool IsMenuItemCommandParameter(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                nextState =
                    (property == MenuItem.CommandParameterProperty ? 1 : 0) *
                    2 + 34;
                bool result = default;
                return result;
            }

            /// <summary>
            /// Reached for a source that is not a Button. A MenuItem gives 14, the value
            /// CheckButtonSource gives a Button, and any other source gives 18.
            /// </summary>
            private static void CheckMenuItemSource(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                nextState =
                    (commandSource is MenuItem ? 0 : 1) * 4 + 14;
            }

            /// <summary>
            /// Removes the handler from the parent's PropertyChanged event. While the handler is
            /// subscribed, that event keeps a reference to this definition.
            /// </summary>
            private static void DetachFromParent(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition)
            {
                definition._parent.PropertyChanged -= definition.Parent_PropertyChanged;
                status = 0;
            }

            /// <summary>
            /// A Button gives 14 and any other source gives 13.
            /// </summary>
            private static void CheckButtonSource(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                nextState =
                    (commandSource is Button ? 1 : 0) * 1 + 13;
            }

            /// <summary>
            /// A null HotKey command gives 15 and a non-null one gives 16.
            /// </summary>
            private static void CheckHotKeyCommand(ref int nextState, ref int status, ref int reserved,
                ref ICommand command, ref object parameter, ref ICommandSource commandSource,
                AttachedHotKeyDefinition definition)
            {
                nextState =
                    (command == null ? 0 : 1) * 1 + 15;
            }

            private static bool ReturnRelated(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                bool result = true;
                status = 0;
                return result;
            }

            private static void RefreshCommandProperties(ref int nextState, ref int status, ref int reserved,
                AttachedHotKeyDefinition definition, AvaloniaPropertyChangedEventArgs e)
            {
                definition.InvalidateCommandProperties();
                status = 0;
            }

            /// <summary>
            /// A match gives 36 and a miss moves on to 35.
            /// </summary>
            private static bool IsHotKeyCommand(ref int nextState, ref int status, ref int reserved,
                AvaloniaProperty property)
            {
                nextState =
                    (property == HotKey.CommandProperty ? 1 : 0) * 1 + 35;
                bool result = default;
                return result;
            }

            private static void ApplyIsEnabled(ref int nextState, ref int status, ref int reserved,
                ref bool isEnabled, ref InputElement inputElement, AttachedHotKeyDefinition definition)
            {
                definition.IsEnabled = isEnabled;
                status = 0;
            }
        }
    }
}
