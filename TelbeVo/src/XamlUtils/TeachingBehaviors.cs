/*
 * Lets a control carry a list of teaching tips through an attached property, and shows a tip only
 * while that control is loaded, its window is active and the tip's IsVisible is true. When the
 * property changes, the old list is detached and the new list is attached to the sender. From then
 * on the list re-checks its tips when the control loads, when the window's IsActive changes, when
 * tips are added or removed, and when a tip's IsVisible changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using TelbeVo.Controls.Common;

namespace TelbeVo.XamlUtils {
    public class TeachingBehaviors {
        public static readonly AttachedProperty<TeachingTipList> TipsProperty = AvaloniaProperty.RegisterAttached<TeachingBehaviors, Control, TeachingTipList>("Tips");
        
        /// <summary>
        /// Runs once per type, so a single subscription covers every element that sets the
        /// property, whether it is set through GetTips, SetTips or XAML.
        /// </summary>
        static TeachingBehaviors() {
            TipsProperty.Changed.Subscribe(new Avalonia.Reactive.AnonymousObserver<AvaloniaPropertyChangedEventArgs<TeachingTipList>>(OnTeachingTipsChanged));
        }
        
        /// <summary>
        /// Creates and stores an empty list when none is set, so callers can add tips right away;
        /// storing it raises the change handler, which attaches the list to the element.
        /// </summary>
        public static TeachingTipList GetTips(AvaloniaObject element) {
            ArgumentNullException.ThrowIfNull(element, nameof(element));
            var tips = element.GetValue(TipsProperty);
            if (tips == null) {
                tips = new TeachingTipList();
                element.SetValue(TipsProperty, tips);
            }
            return tips;
        }
        
        /// <summary>
        /// Setting null detaches the current list through the change handler.
        /// </summary>
        public static void SetTips(AvaloniaObject element, TeachingTipList? value) {
            ArgumentNullException.ThrowIfNull(element, nameof(element));
            element.SetValue(TipsProperty, value);
        }
        
        private static void OnTeachingTipsChanged(AvaloniaPropertyChangedEventArgs<TeachingTipList> e) {
            var newTips = e.NewValue.GetValueOrDefault();
            var oldTips = e.OldValue.GetValueOrDefault();
            // Assigning the same list again is skipped, so it is not detached and reattached.
            if (newTips == oldTips) {
                return;
            }
            oldTips?.Detach();
            newTips?.Attach((Visual)e.Sender);
        }
    }
    
    public class TeachingTipList : LogicallyAttachedList<TeachingTip> {
        /// <summary>
        /// Becomes true after the first Loaded event is handled. After that, a new associated
        /// control neither hooks Loaded nor shows tips on attach.
        /// </summary>
        private bool _handledLoaded;
        
        protected override void OnAssociatedObjectChanged(Visual? oldValue, Visual? newValue) {
            base.OnAssociatedObjectChanged(oldValue, newValue);
            // Unhooks the previous control so that its later Loaded event no longer shows tips for
            // this list.
            if (oldValue is Control oldControl) {
                oldControl.Loaded -= OnAssociatedObjectLoaded;
            }
            if (_handledLoaded) {
                return;
            }
            if (newValue is Control newControl) {
                // The control is already loaded, so the tips are checked now rather than waiting
                // for a Loaded event.
                if (newControl.IsLoaded) {
                    ShowOrHideTips();
                } else {
                    newControl.Loaded += OnAssociatedObjectLoaded;
                }
            }
        }
        
        private void OnAssociatedObjectLoaded(object? sender, RoutedEventArgs e) {
            if (_handledLoaded) {
                return;
            }
            _handledLoaded = true;
            ShowOrHideTips();
        }
        
        protected override void OnWindowPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            base.OnWindowPropertyChanged(sender, e);
            // Hides the tips when the window is deactivated and shows them again when it is
            // reactivated.
            if (e.Property == WindowBase.IsActiveProperty) {
                ShowOrHideTips();
            }
        }
        
        /// <summary>
        /// Each added tip is watched, so a change to its IsVisible shows or hides that tip alone.
        /// </summary>
        protected override void OnItemsAttachedToLogicalTree(IReadOnlyList<TeachingTip> items) {
            base.OnItemsAttachedToLogicalTree(items);
            foreach (var tip in items) {
                tip.PropertyChanged += TipPropertyChanged;
            }
            ShowOrHideTips();
        }
        
        protected override void OnItemsDetachedFromLogicalTree(IReadOnlyList<TeachingTip> items) {
            base.OnItemsDetachedFromLogicalTree(items);
            foreach (var tip in items) {
                tip.PropertyChanged -= TipPropertyChanged;
            }
            ShowOrHideTips();
        }
        
        private void TipPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (sender is TeachingTip tip && e.Property == TeachingTip.IsVisibleProperty) {
                ShowOrHideTip(tip);
            }
        }
        
        private void ShowOrHideTips() {
            foreach (var tip in this) {
                ShowOrHideTip(tip);
            }
        }
        
        /// <summary>
        /// For example, a tip with IsVisible true in an inactive window is hidden, and it is shown
        /// again once the window becomes active.
        /// </summary>
        private void ShowOrHideTip(TeachingTip tip) {
            if (CanShowTips(out var control) && tip.IsVisible) {
                tip.ShowAt(control);
            } else {
                tip.Hide();
            }
        }
        
        /// <summary>
        /// A missing window counts as inactive, so no tip shows before the control has a window.
        /// </summary>
        private bool CanShowTips([NotNullWhen(true)] out Control? control) {
            if (AssociatedObject is Control associatedControl
                && associatedControl.IsLoaded
                && (AssociatedWindow?.IsActive ?? false)) {
                control = associatedControl;
                return true;
            }
            control = null;
            return false;
        }
    }
}
