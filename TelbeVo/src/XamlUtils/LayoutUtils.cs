/*
 * Provides two layout helpers for Avalonia. The first is an attached boolean property: while it is
 * true, a layoutable element re-measures itself whenever its data context changes. The second is a
 * list whose items follow the logical tree of one associated visual. Attach hooks that visual's
 * tree events, and those events plus every collection change rerun a diff that raises attach and
 * detach events for the changed items. The list also tracks the visual's containing window and
 * listens to its property changes until Detach or removal from the visual tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AvaloniaProperty = Avalonia.AvaloniaProperty;
using Avalonia.Reactive;
using Avalonia.Input;
using Avalonia.Collections;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;

namespace TelbeVo.XamlUtils
{
    public class LayoutUtils
    {
        public static readonly AttachedProperty<bool> InvalidateOnContextChangeProperty =
            AvaloniaProperty.RegisterAttached<LayoutUtils, Layoutable, bool>(
                "InvalidateOnContextChange",
                false);
        static LayoutUtils()
        {
            // The class-level Changed stream fires for every object whose value of this property
            // changes, so one subscription serves all elements. GetValueOrDefault turns a missing
            // new value into false, which unhooks the handler.
            InvalidateOnContextChangeProperty.Changed
                .Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<bool>>(e =>
                {
                    var layoutable = e.Sender;
                    var newValue = e.NewValue;
                    HandleInvalidateOnContextChanged(layoutable, newValue.GetValueOrDefault<bool>());
                }));
        }

        /// <summary>
        /// Objects that are not Layoutable are ignored. Turning the flag on also invalidates
        /// measure right away, so the current context is measured without waiting for the next
        /// change.
        /// </summary>
        private static void HandleInvalidateOnContextChanged(AvaloniaObject b, bool value)
        {
            if (b is not Layoutable l)
                return;
            if (!value)
            {
                l.DataContextChanged -= ElementContextChanged;
                return;
            }
            l.DataContextChanged += ElementContextChanged;
            l.InvalidateMeasure();
        }

        public static bool GetInvalidateOnContextChange(AvaloniaObject b)
        {
            return b.GetValue(InvalidateOnContextChangeProperty);
        }

        public static void SetInvalidateOnContextChange(AvaloniaObject b, bool value)
        {
            b.SetValue(InvalidateOnContextChangeProperty, value);
        }

        /// <summary>
        /// The same static handler is shared by every element, and the sender says which element to
        /// re-measure.
        /// </summary>
        private static void ElementContextChanged(object? sender, EventArgs e)
        {
            if (sender is Layoutable l)
                l.InvalidateMeasure();
        }
    }
    public partial class LogicallyAttachedList<T> : AvaloniaList<T>
    {
        /// <summary>
        /// Holds the items reported as attached by the last pass, and each new pass is compared
        /// against it. Because it is a set, an item stored twice in the list is tracked, and
        /// reported, once.
        /// </summary>
        private readonly HashSet<T> _attachedItems;
        public event EventHandler<LogicalAvaloniaListAttachementEventArgs<T>>? ItemsAttached;
        public event EventHandler<LogicalAvaloniaListAttachementEventArgs<T>>? ItemsDetached;
        protected virtual void OnItemsAttachedToLogicalTree(IReadOnlyList<T> items)
        {
            // The handler is copied to a local first, so a handler removed during the call cannot
            // turn the delegate null between the check and the invoke.
            var ev = ItemsAttached;
            ev?.Invoke(this, new LogicalAvaloniaListAttachementEventArgs<T>(AssociatedObject, items));
        }
        protected virtual void OnAssociatedObjectAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            InvalidateWindow();
        }
        /// <summary>
        /// Init-only and true by default. When false, the attach and detach events are still
        /// raised, but items are not given a logical parent.
        /// </summary>
        public bool AttachItemsLogically {
            get => _attachToLogicalTree;
            init => _attachToLogicalTree = value;
        }
        private readonly bool _attachToLogicalTree = true;

        /// <summary>
        /// When this is true the compiler knows AssociatedObject is non-null.
        /// </summary>
        [MemberNotNullWhen(true, nameof(AssociatedObject))]
        public bool IsAttachedToLogicalTree => AssociatedObject is ILogical { IsAttachedToLogicalTree: true };

        public Visual? AssociatedObject {
            get => _associatedObject;
            private set => _associatedObject = value;
        }

        private Visual? _associatedObject;

        public Window? AssociatedWindow {
            get => _associatedToplevel;
            private set => _associatedToplevel = value;
        }

        private Window? _associatedToplevel;
        public void Detach()
        {
            // ClearValues runs while AssociatedObject is still set, so the detach event and the
            // parent reset still see the old visual. The visual is captured first so
            // OnAssociatedObjectChanged can receive it after the property is nulled.
            if (AssociatedObject is not null)
            {
                var detached = AssociatedObject;
                ClearValues();
                ClearWindow();
                AssociatedObject.AttachedToLogicalTree -= OnAssociatedObjectAttachedToLogicalTree;
                AssociatedObject.DetachedFromLogicalTree -= OnAssociatedObjectDetachedFromLogicalTree;
                AssociatedObject.AttachedToVisualTree -= OnAssociatedObjectAttachedToVisualTree;
                AssociatedObject.DetachedFromVisualTree -= OnAssociatedObjectDetachedFromVisualTree;
                AssociatedObject = null;
                OnAssociatedObjectChanged(detached, null);
            }
        }

        protected virtual void OnItemsDetachedFromLogicalTree(IReadOnlyList<T> items)
        {
            ItemsDetached?.Invoke(this, new LogicalAvaloniaListAttachementEventArgs<T>(AssociatedObject, items));
        }
        protected virtual void OnAssociatedObjectAttachedToLogicalTree(object? sender, LogicalTreeAttachmentEventArgs e)
        {
            InvalidateAttachedItems();
        }
        /// <summary>
        /// Leaving the logical tree detaches every tracked item at once rather than diffing.
        /// </summary>
        protected virtual void OnAssociatedObjectDetachedFromLogicalTree(object? sender, LogicalTreeAttachmentEventArgs e)
        {
            ClearValues();
        }
        protected virtual void OnAssociatedObjectDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            ClearWindow();
        }
        private void ClearValues()
        {
            // Copies the set, because it is modified after the detach event and parent reset run
            // over the same items.
            var attachedItms = _attachedItems.ToList();

            if (attachedItms.Count is not 0)
            {
                // Order per item: raise the event, clear the logical parent, then drop the item
                // from the tracked set.
                OnItemsDetachedFromLogicalTree(attachedItms);
                SetItemsAttachedLogically(attachedItms, false);
                _attachedItems.ExceptWith(attachedItms);
            }
            else
            {
                SetItemsAttachedLogically(attachedItms, false);
                _attachedItems.ExceptWith(attachedItms);
            }

        }
        
        public void Attach(Visual associatedObject)
        {
            // Attaching the visual that is already associated is a no-op. Attaching a different
            // one while associated throws, so Detach must come first.
            if (Equals(associatedObject, AssociatedObject))
                return;

            if (AssociatedObject is not null)
                throw new InvalidOperationException(GetType() + " can only have a single logical parent");

            AssociatedObject = associatedObject;

            if (associatedObject is not null)
            {
                associatedObject.AttachedToLogicalTree += OnAssociatedObjectAttachedToLogicalTree;
                associatedObject.DetachedFromLogicalTree += OnAssociatedObjectDetachedFromLogicalTree;
                associatedObject.AttachedToVisualTree += OnAssociatedObjectAttachedToVisualTree;
                associatedObject.DetachedFromVisualTree += OnAssociatedObjectDetachedFromVisualTree;
                // The window is resolved before the items, because the visual may already sit
                // inside a window and a logical tree when it is attached.
                InvalidateWindow();
                InvalidateAttachedItems();
                OnAssociatedObjectChanged(null, AssociatedObject);
            }
            else
            {
                OnAssociatedObjectChanged(null, AssociatedObject);
            }
        }
        protected virtual void OnAssociatedObjectChanged(Visual? oldValue, Visual? newValue)
        {

        }
        protected virtual void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateAttachedItems();
        }
        protected virtual void OnWindowPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {

        }
        private void ClearWindow()
        {
            if (AssociatedWindow is not null)
            {
                AssociatedWindow.PropertyChanged -= OnWindowPropertyChanged;
                AssociatedWindow = null;
            }
        }
        /// <summary>
        /// Only a Window counts as the top level here, so any other TopLevel leaves
        /// AssociatedWindow null. The subscription is moved only when the window reference changes,
        /// so repeated calls never add a second PropertyChanged handler.
        /// </summary>
        private void InvalidateWindow()
        {
            Window? newWindow = null;
            Visual? associatedObject = AssociatedObject;

            if (associatedObject is not null && (TopLevel.GetTopLevel(associatedObject) as Window) is { } window)
                newWindow = window;
            if (!ReferenceEquals(AssociatedWindow, newWindow))
            {
                if (AssociatedWindow is not null)
                    AssociatedWindow.PropertyChanged -= OnWindowPropertyChanged;

                if (newWindow is not null)
                    newWindow.PropertyChanged += OnWindowPropertyChanged;

                AssociatedWindow = newWindow;
            }
        }
    }

    public partial class LogicallyAttachedList<T>
    {
        public LogicallyAttachedList()
        {
            _attachedItems = new HashSet<T>();
            // Any add, remove, replace, move or reset reruns the full diff over the whole list.
            CollectionChanged += OnCollectionChanged;
        }

        // While the associated object is in the logical tree every item counts as attached;
        // otherwise none does. Only the difference to the last pass is raised.
        private void InvalidateAttachedItems()
        {
            // Example: the set holds {A, B} and the list now holds B and C while the visual is in
            // the tree. Then detached = [A] and attached = [C]. If the visual is out of the tree,
            // current is empty and both A and B detach.
            var current = IsAttachedToLogicalTree ? this.ToHashSet() : new HashSet<T>();
            var detached = _attachedItems.Where(item => !current.Contains(item)).ToList();
            var attached = current.Where(item => !_attachedItems.Contains(item)).ToList();

            // Detaches are handled before attaches, so a replaced item loses its parent before the
            // new one gains it.
            if (detached.Count is not 0)
            {
                OnItemsDetachedFromLogicalTree(detached);
                SetItemsAttachedLogically(detached, false);
                _attachedItems.ExceptWith(detached);
            }

            if (attached.Count is not 0)
            {
                // The set is updated before the parent is set and the event raised, so handlers
                // already see the item as attached.
                _attachedItems.UnionWith(attached);
                SetItemsAttachedLogically(attached, true);
                OnItemsAttachedToLogicalTree(attached);
            }
        }

        // With AttachItemsLogically the items become logical children of the associated object.
        private void SetItemsAttachedLogically(IEnumerable<T> items, bool attach)
        {
            if (!_attachToLogicalTree)
                return;

            foreach (var item in items)
            {
                // Items that cannot take a logical parent are skipped here, yet they are still
                // tracked and reported in the events.
                if (item is ISetLogicalParent logical)
                    logical.SetParent(attach ? AssociatedObject : null);
            }
        }
    }

    /// <summary>
    /// The items of a LogicallyAttachedList that were attached to, or detached from, the logical tree
    /// of the list's associated object.
    /// </summary>
    public class LogicalAvaloniaListAttachementEventArgs<T> : EventArgs
    {
        public LogicalAvaloniaListAttachementEventArgs(Visual? associatedObject, IReadOnlyList<T> items)
        {
            AssociatedObject = associatedObject;
            Items = items;
        }

        /// <summary>
        /// During detach this is still the visual the items were attached to, because ClearValues
        /// runs before the property is nulled.
        /// </summary>
        public Visual? AssociatedObject { get; }

        public IReadOnlyList<T> Items { get; }
    }
}
