/*
 * Models a named, expandable group of people whose children collection is watched for changes, so
 * collection change notifications and expansion toggles are re-raised as GroupedCountChanged and
 * IsExpandedChanged; Name supplies Key, Determinant and DisplayName.
 */
using System.Collections;
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.DialogsAndWindows {
    public partial class PeopleGroup : ObservableObject, IExpandable {
        [ObservableProperty] private bool _isExpanded;
        private IEnumerable _children;

        public string Name { get; set; }

        public event EventHandler? GroupedCountChanged;
        public event EventHandler<ExpandableChildrenChangedEventArgs>? ChildrenChanged;
        public event EventHandler? IsExpandedChanged;

        public object? Determinant => Key;

        public IEnumerable Children {
            get => _children;
            set {
                _children = value;
                // Only collections that implement INotifyCollectionChanged get the handler, so a
                // plain list is stored but never raises GroupedCountChanged.
                if (value is INotifyCollectionChanged child) child.CollectionChanged += OnChildrenCollectionChanged;
            }
        }

        public object Key => Name;

        /// <summary>
        /// Counts by casting each child to Person, so a null collection gives 0 while any
        /// non-Person element throws.
        /// </summary>
        public int ChildrenCount => Children?.Cast<Person>().Count() ?? 0;

        public string DisplayName => Name;

        private void RaiseGroupedCountChanged() => GroupedCountChanged?.Invoke(this, EventArgs.Empty);

        private void OnChildrenCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => RaiseGroupedCountChanged();

        partial void OnIsExpandedChanged(bool value) => IsExpandedChanged?.Invoke(this, EventArgs.Empty);
    }
}
