/*
 * Orders overview devices by name through the natural-sort name comparer, then by entity id. The
 * base class applies its certification and system grouping before this comparer runs.
 */
using System.Collections.Generic;
using Model.Utils;
using ViewModels.CommonObservables;

namespace ViewModels.Overview
{
    public partial class AlphabeticalSorting : OverviewMainTabSorting
    {
        private static readonly IComparer<ViewDevice> _comparer = Comparers.Combine(DeviceNameComparer, EntityIdComparer);
        
        public override string Name => "OverviewMainTab_SortOption_Alphabetical";

        public override string LogName => "Alphabetical";

        protected override IComparer<ViewDevice> SpecificComparer => _comparer;
    }
}
