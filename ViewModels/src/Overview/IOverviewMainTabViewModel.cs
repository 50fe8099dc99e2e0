using System.Collections.ObjectModel;

namespace ViewModels.Overview
{
    /// <summary>
    /// View model for the overview tab: talker streams against listener streams.
    /// </summary>
    public interface IOverviewMainTabViewModel : IAppTab
    {
    }
}
