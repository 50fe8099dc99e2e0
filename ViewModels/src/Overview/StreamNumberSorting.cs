/*
 * Orders overview devices by how many view streams each holds, then by name, then by entity id.
 * When the direction is descending, the base class flips only this part of the ordering.
 */
using System.Collections.Generic;
using Model.Utils;
using ViewModels.CommonObservables;

namespace ViewModels.Overview
{
    public partial class StreamNumberSorting : OverviewMainTabSorting
    {
        private static readonly IComparer<ViewDevice> _comparer = Comparers.Combine(
            Comparers.CreateComparerOf<ViewDevice>(viewDevice => viewDevice.ViewStreams.Count), 
            DeviceNameComparer, 
            EntityIdComparer);
        
        public override string Name => "OverviewMainTab_SortOption_StreamNumber";

        public override string LogName => "StreamNumber";

        protected override IComparer<ViewDevice> SpecificComparer => _comparer;
    }
}
