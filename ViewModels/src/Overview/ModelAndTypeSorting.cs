/*
 * Orders overview devices by their VendorAndType value, then by name, then by entity id. This is
 * the direction-dependent part of the base class ordering.
 */
using System.Collections.Generic;
using Model.Utils;
using ViewModels.CommonObservables;

namespace ViewModels.Overview
{
    public partial class ModelAndTypeSorting : OverviewMainTabSorting
    {
        /// <summary>
        /// Static and stateless, so a single instance is shared by every option object.
        /// </summary>
        private static readonly IComparer<ViewDevice> _comparer =
            Comparers.Combine(Comparers.CreateComparerOf<ViewDevice>(device => device.VendorAndType), DeviceNameComparer, EntityIdComparer);
        
        public override string Name => "OverviewMainTab_SortOption_ModelAndType";

        public override string LogName => "ModelAndType";

        protected override IComparer<ViewDevice> SpecificComparer => _comparer;
    }
}
