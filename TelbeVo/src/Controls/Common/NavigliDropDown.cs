/*
 * Extends ComboBox so that an optional command runs when an item is picked by pointer release or
 * by Enter or Space. If the command runs while suppression is on, the dropdown closes and the
 * event is marked handled before the base handler can select the item. Pointer and key handlers
 * both go through ExecuteCommand, which returns whether selection may go ahead. The template's
 * popup is hooked on each template apply. Its placement is resolved on open and reset to a
 * bottom-aligned default on close.
 */
using Avalonia.VisualTree;
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using System.Windows.Input;
using System.Collections.Immutable;
using TelbeVo.Utils;

namespace TelbeVo.Controls.Common
{
    public class NavigliDropDown : ComboBox
    {
        public static readonly StyledProperty<IBrush> IconBrushProperty;
        public static readonly StyledProperty<ICommand> CommandProperty;
        public static readonly StyledProperty<object> CommandParameterProperty;
        public static readonly StyledProperty<bool> SupressSelectionChangedEventWhenCommandInvokedProperty;
        private Popup _popup;
        
        static NavigliDropDown()
        {
            IconBrushProperty = AvaloniaProperty.Register<NavigliDropDown, IBrush>(nameof(IconBrush), null);
            CommandProperty = AvaloniaProperty.Register<NavigliDropDown, ICommand>(nameof(Command), null);
            CommandParameterProperty = AvaloniaProperty.Register<NavigliDropDown, object>(nameof(CommandParameter), null);
            SupressSelectionChangedEventWhenCommandInvokedProperty = AvaloniaProperty.Register<NavigliDropDown, bool>(nameof(SupressSelectionChangedEventWhenCommandInvoked), false);
        }

        public IBrush IconBrush
        {
            get => GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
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

        public bool SupressSelectionChangedEventWhenCommandInvoked
        {
            get => GetValue(SupressSelectionChangedEventWhenCommandInvokedProperty);
            set => SetValue(SupressSelectionChangedEventWhenCommandInvokedProperty, value);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
        {
            // Every container is a NavigliDropDownItem, whatever the item, index or recycle key.
            return new NavigliDropDownItem();
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            // While the control is effectively enabled, the press is marked handled so it stops
            // routing to ancestors.
            if(IsEffectivelyEnabled)
                e.Handled = true;
        }
        
        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            // Avalonia 11 selects the released item in the base handler: the command decides first.
            if (!e.Handled && (e.Source as Visual)?.FindAncestorOfType<ComboBoxItem>(true) is { } item
                && !ShouldTriggerSelection(item, e))
                e.Handled = true;
            // The base handler is skipped when the command suppressed selection, so the released
            // item is not selected.
            if (!e.Handled)
                base.OnPointerReleased(e);
            // Whenever the release ends handled, the :pressed pseudo-class is dropped so the
            // control does not stay in its pressed look.
            if (e.Handled && PseudoClasses.Contains(":pressed"))
            {
                PseudoClasses.Remove(":pressed");
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With a command set, Up or Down on a closed dropdown opens it first and still passes
            // the key to the base handler.
            if (Command != null && !IsDropDownOpen && e.Key is Key.Up or Key.Down)
            {
                IsDropDownOpen = true;
                base.OnKeyDown(e);
                return;
            }

            // Enter or Space on an open list asks the command first, and a suppressing command
            // keeps the base handler from selecting.
            if (IsDropDownOpen && e.Key is Key.Enter or Key.Space
                && (e.Source as Visual)?.FindAncestorOfType<ComboBoxItem>(true) is { } item
                && !ShouldTriggerSelection(item, e))
            {
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        private bool ShouldTriggerSelection(Visual selectable, PointerEventArgs eventArgs)
        {
            return ExecuteCommand(selectable, eventArgs);
        }

        private bool ShouldTriggerSelection(Visual selectable, KeyEventArgs eventArgs)
        {
            return ExecuteCommand(selectable, eventArgs);
        }

        /// <summary>
        /// Returns false only when the command can execute, runs, and suppression is on. In every
        /// other case, including no command or CanExecute false, selection proceeds. Example: item
        /// DataContext "A" with CommandParameter 5 passes the list ["A", 5]; with CommandParameter
        /// null it passes just "A".
        /// </summary>
        private bool ExecuteCommand(object sender, RoutedEventArgs e)
        {
            if (Command == null)
                return true;

            var param = (sender as ComboBoxItem)?.DataContext;
            object triggerParams;
            if (CommandParameter != null)
                triggerParams = ImmutableList.CreateRange(new[] { param, CommandParameter });
            else
                triggerParams = param;

            if (Command.CanExecute(triggerParams))
            {
                Command.Execute(triggerParams);
                if (SupressSelectionChangedEventWhenCommandInvoked)
                {
                    IsDropDownOpen = false;
                    e.Handled = true;
                    return false;
                }

                return true;
            }

            return true;
        }
        
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            
            // When the template is applied again, the old popup is unhooked so its handlers do not
            // pile up or keep firing.
            if (_popup != null)
            {
                _popup.Opened -= OnPopupOpen;
                _popup.Closed -= OnPopupClosed;
            }

            // The template must contain a Popup named PART_Popup.
            _popup = e.NameScope.Get<Popup>("PART_Popup");
            _popup.Opened += OnPopupOpen;
            _popup.Closed += OnPopupClosed;
        }

        private void OnPopupOpen(object sender, EventArgs e)
        {
            if (_popup == null)
                return;

            var placement = PopupUtils.ResolveActualPlacement(_popup);
            // Constraint adjustment is turned off so the popup keeps the resolved placement and
            // offsets and is not slid or flipped.
            _popup.PlacementConstraintAdjustment = PopupPositionerConstraintAdjustment.None;
            _popup.Placement = placement;
            PopupUtils.ApplyOffsets(_popup, placement);
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            if (_popup == null)
                return;

            // Restores Bottom placement, SlideY and FlipY, and zero offsets, so each open starts
            // resolving from the same baseline.
            _popup.Placement = PlacementMode.Bottom;
            _popup.PlacementConstraintAdjustment = PopupPositionerConstraintAdjustment.SlideY | PopupPositionerConstraintAdjustment.FlipY;
            _popup.HorizontalOffset = 0;
            _popup.VerticalOffset = 0;
        }
    }
}
