/*
 * Gives the tab error flags, the tab-errors change args, and the column width and sort options
 * their constructors and properties. The records have init-only properties, so they change only
 * through copies made with with. Setting the flag for one tab therefore gives a new AppTabErrors
 * and leaves the old one as it was.
 */
using System.ComponentModel;

namespace ViewModels.Services.Interfaces;

// The constructors and properties of the records whose other pieces hold only their fields.

public partial record AppTabErrors
{
    public bool Overview { get => _overview; init => _overview = value; }

    public bool Devices { get => _devices; init => _devices = value; }

    public bool Routing { get => _routing; init => _routing = value; }

    public bool Network { get => _network; init => _network = value; }

    /// <summary>
    /// Whether the tab shows an error badge; tabs without a flag of their own never do.
    /// </summary>
    public bool HasError(IAppTab tab) => tab switch
    {
        global::ViewModels.Overview.IOverviewMainTabViewModel => Overview,
        global::ViewModels.Devices.IDevicesMainTabViewModel => Devices,
        global::ViewModels.Routing.IRoutingMainTabViewModel => Routing,
        global::ViewModels.Network.INetworkMainTabViewModel => Network,
        _ => false
    };

    /// <summary>
    /// Picks the flag by the tab interface in the same way HasError does, and returns a copy with
    /// that flag set. A tab with no flag gives back this same instance, so HasError on the result
    /// still gives false for it.
    /// </summary>
    public AppTabErrors WithTabError(IAppTab tab, bool value) => tab switch
    {
        global::ViewModels.Overview.IOverviewMainTabViewModel => this with { Overview = value },
        global::ViewModels.Devices.IDevicesMainTabViewModel => this with { Devices = value },
        global::ViewModels.Routing.IRoutingMainTabViewModel => this with { Routing = value },
        global::ViewModels.Network.INetworkMainTabViewModel => this with { Network = value },
        _ => this
    };
}

public partial class AppTabErrorsChangedEventArgs
{
    public AppTabErrorsChangedEventArgs(AppTabErrors currentErrors, AppTabErrors previousErrors)
    {
        _currentErrors = currentErrors;
        _previousErrors = previousErrors;
    }

    public AppTabErrors CurrentErrors => _currentErrors;

    public AppTabErrors PreviousErrors => _previousErrors;
}

public sealed partial record ColumnsWidthOption
{
    public ColumnsWidthOption(IReadOnlyList<double> values)
    {
        _values = values;
    }

    public IReadOnlyList<double> Values { get => _values; init => _values = value; }

    /// <summary>
    /// Two options are equal when they hold the same widths in the same order.
    /// </summary>
    public bool Equals(ColumnsWidthOption? other) => other is not null && Values.SequenceEqual(other.Values);

    /// <summary>
    /// Folds the widths left to right as hash * 31 + width hash, so equal sequences hash alike, as
    /// Equals needs. For widths a and b the result is (0 * 31 + h(a)) * 31 + h(b), and an empty
    /// list hashes to 0.
    /// </summary>
    public override int GetHashCode() => Values.Aggregate(0, (hash, width) => hash * 31 + width.GetHashCode());
}

public partial record SortColumnOption
{
    public SortColumnOption(int index, ListSortDirection direction)
    {
        _index = index;
        _direction = direction;
    }

    public int Index { get => _index; init => _index = value; }

    public ListSortDirection Direction { get => _direction; init => _direction = value; }
}
