using System.Collections.ObjectModel;

namespace ViewModels.Overview
{
    /// <summary>
    /// View model for the overview tab, exposing its editors and the connection matrix.
    /// </summary>
    public interface IOverviewMainTabViewModel
    {
        ObservableCollection<ViewEditor> NoiseEditors { get; }
        OverviewMatrixViewModel MatrixViewModel { get; }
    }
}
