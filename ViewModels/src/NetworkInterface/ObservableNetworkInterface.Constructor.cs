/*
 * Wraps a model network interface. The id and whether it is the shared "not selected" entry are
 * fixed at construction, Update fills in the rest from the model, and later model property changes
 * keep the wrapper current.
 */
using Model;

namespace ViewModels.NetworkInterface;

public partial class ObservableNetworkInterface
{
    public ObservableNetworkInterface(INetworkInterface coreInterface)
    {
        _coreInterface = coreInterface;
        _id = coreInterface.Id;
        _isDefault = Model.NetworkInterfaces.NetworkInterface.NotSelected.Equals(coreInterface);
        Update();
        coreInterface.PropertyChanged += OnCoreInterfacePropertyChanged;
    }

    /// <summary>
    /// The "not selected" entry, which both interface lists keep.
    /// </summary>
    public bool IsEmptyInterface => Model.NetworkInterfaces.NetworkInterface.NotSelected.Equals(_coreInterface);
}
