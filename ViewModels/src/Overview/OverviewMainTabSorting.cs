/*
 * Defines a selectable sort option for overview devices: each subclass supplies a specific
 * comparer plus a display name and a log name, and Compare(ascending) wraps it in a fixed chain of
 * checks. Nulls are settled first, then certification, then whether a talker comes from a
 * different system. Only the subclass comparer is reversed for descending order, so the first two
 * groupings keep their order in both directions.
 */
using System;
using System.Collections.Generic;
using Model.Utils;
using ViewModels.CommonObservables;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.Overview
{
    public abstract partial class OverviewMainTabSorting : ObservableObject
    {
        /// <summary>
        /// Keys on the negated flag, so certified and uncertified devices end up in the reverse
        /// order of keying on IsCertified itself.
        /// </summary>
        private static readonly Comparer<ViewDevice> _isCertifiedComparer = Comparers.CreateComparerOf<ViewDevice>(device => !IsCertified(device));
        
        private static readonly Comparer<ViewDevice> _isDifferentSystemComparer = Comparers.CreateComparerOf<ViewDevice>(device => IsFromDifferentSystem(device));

        protected static readonly Comparer<ViewDevice> DeviceNameComparer = Comparer<ViewDevice>.Create((a, b) => Comparers.NaturalSortComparer.Compare(a.Name, b.Name));
        protected static readonly Comparer<ViewDevice> EntityIdComparer = Comparers.CreateComparerOf<ViewDevice>(device => device.EntityId);
       
        public abstract string Name { get; }
        public abstract string LogName { get; }

        protected abstract IComparer<ViewDevice> SpecificComparer { get; }
        
        [ObservableProperty]
        private bool _isSelected;
        
        public Comparison<ViewDevice> Compare(bool ascending)
        {
            // The returned delegate captures ascending, so one option can yield separate ascending
            // and descending comparisons.
            return (a, b) => Compare(a, b, ascending);
        }

        private int Compare(ViewDevice a, ViewDevice b, bool ascending)
        {
            // Nulls are resolved here, before any device property is read.
            if (a == null || b == null)
            {
                return Comparers.NotNullComparer.Compare(a, b);
            }

            int certifiedResult = _isCertifiedComparer.Compare(a, b);
            if (certifiedResult != 0)
            {
                return certifiedResult;
            }

            int differentSystemResult = _isDifferentSystemComparer.Compare(a, b);
            if (differentSystemResult != 0)
            {
                return differentSystemResult;
            }

            // Example: when descending, a specific result of 1 becomes -1, while non-zero results
            // from the two checks above pass through unflipped.
            int multiplicator = ascending
                ? 1
                : -1;

            return SpecificComparer.Compare(a, b) * multiplicator;
        }

        /// <summary>
        /// Any device that is not a ViewTalker counts as uncertified, and also as not from a
        /// different system.
        /// </summary>
        private static bool IsCertified(ViewDevice device)
        {
            ViewTalker talker = device as ViewTalker;

            return talker != null && talker.IsKnown && talker.IsMilan;
        }

        private static bool IsFromDifferentSystem(ViewDevice device)
        {
            ViewTalker talker = device as ViewTalker;

            return talker != null && talker.IsFromDifferentSystem;
        }
    }
}
