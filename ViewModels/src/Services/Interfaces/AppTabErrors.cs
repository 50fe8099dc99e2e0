/*
 * Record of four error flags, one per main tab (overview, devices, routing, network), with a
 * lookup and an update keyed by the tab view model. Both the get and the with paths test the tab
 * against the four tab interfaces; each test writes the number of the following step into next and
 * returns the type's default, while terminal steps set done to 0 and return what the shared result
 * holds. Updates use with-expressions, so the passed record keeps its flags and a copy carries the
 * change. Equality, hashing, cloning, deconstruction and text output use the same step form.
 */
using ViewModels.Services.Interfaces;

using ViewModels.Devices;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;
using System.Text;

namespace ViewModels.Services.Interfaces;

public partial record AppTabErrors
{
    /// <summary>
    /// Flags are written only by the setter steps and by with-expressions, and each one takes part
    /// in equality, hashing and deconstruction.
    /// </summary>
    private bool _overview;
    private bool _devices;
    private bool _routing;
    private bool _network;
    private static nint[] _steps;

    private static AppTabErrors WithDevicesErrorStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    {
        // The with-expression clones the record and changes only Devices, so the caller's instance
        // keeps its old flag; the copy goes to result and next becomes 31, the same target every
        // flag update uses.
        var updated = errors with {Devices = value};
        result = updated;
        next = 31;
        return default;
    }

    private static bool IsOverviewTabForGetStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    { int branch; switch (tab) { case IOverviewMainTabViewModel: branch = 1; break; default: branch = 0; break; } var value = branch * 4 + 11; next = value; return default; }

    private static bool IsNetworkTabForGetStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    { int branch; switch (tab) { case INetworkMainTabViewModel: branch = 1; break; default: branch = 0; break; } var value = branch * 4 + 14; next = value; return default; }

    private static bool CheckOtherNullStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (other) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 5 + 46; next = value; return default; }

    private static bool CompareDevicesStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (EqualityComparer<bool>.Default.Equals(self._devices, other._devices)) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 2 + 49; next = value; return default; }

    private static bool GetUnknownTabStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    { next = 19 switch { _ => 19 }; return default; }

    private static bool EqualsFalseStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = false; done = 0; return value; }

    private static AppTabErrors WithUnknownTabStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    {
        var updated = errors;
        result = updated;
        var copy = result;
        done = 0;
        return copy;
    }

    /// <summary>
    /// Closes the text with a space and a brace and returns the whole builder as a string; the
    /// sibling step without the space appends only the brace.
    /// </summary>
    private static string AppendClosingWithSpaceStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, AppTabErrors errors)
    { builder.Append(' '); builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    /// <summary>
    /// Equal overview flags continue to 48; a mismatch goes to 51 (1 × 3 + 48).
    /// </summary>
    private static bool CompareOverviewStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (EqualityComparer<bool>.Default.Equals(self._overview, other._overview)) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 3 + 48; next = value; return default; }

    private static bool GetDevicesStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    { var value = errors._devices; done = 0; return value; }

    /// <summary>
    /// Writes the field in place, unlike the with steps, so every holder of this instance sees the
    /// change.
    /// </summary>
    private static void SetDevicesStep(ref int next, ref int done, ref int spare, AppTabErrors errors, bool value)
    { errors._devices = value; done = 0; }

    private static bool EqualsSameReferenceStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = true; done = 0; return value; }

    /// <summary>
    /// Sends the with path to step 30 regardless of tab or value.
    /// </summary>
    private static AppTabErrors WithFallbackStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { next = 30 switch { _ => 30 }; return default; }

    /// <summary>
    /// The with path uses bases 22 to 25: an overview tab gives 26, any other tab 22; the routing,
    /// devices and network tests give 27/23, 28/24 and 29/25.
    /// </summary>
    private static AppTabErrors IsOverviewTabForWithStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { int branch; switch (tab) { case IOverviewMainTabViewModel: branch = 1; break; default: branch = 0; break; } var step = branch * 4 + 22; next = step; return default; }

    private static bool GetOverviewStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    { var value = errors._overview; done = 0; return value; }

    /// <summary>
    /// Builds the copy through the copy constructor, which a with-expression relies on before it
    /// changes a flag.
    /// </summary>
    private static AppTabErrors CloneStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    { var value = new AppTabErrors(errors); done = 0; return value; }

    private static bool IsRoutingTabForGetStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    { int branch; switch (tab) { case IRoutingMainTabViewModel: branch = 1; break; default: branch = 0; break; } var value = branch * 4 + 12; next = value; return default; }

    /// <summary>
    /// Defined as the negation of ==, so both operators agree for every pair.
    /// </summary>
    private static bool NotEqualsStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = !(self == other); done = 0; return value; }

    private static bool GetNoErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        // Stores false in result and returns it directly, ending with done = 0 instead of jumping
        // on.
        var value = false;
        result = value;
        var copy = result;
        done = 0;
        return copy;
    }

    private static AppTabErrors IsRoutingTabForWithStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { int branch; switch (tab) { case IRoutingMainTabViewModel: branch = 1; break; default: branch = 0; break; } var step = branch * 4 + 23; next = step; return default; }

    /// <summary>
    /// Same reference, or both null, gives next = 41; otherwise 38.
    /// </summary>
    private static bool CheckSameReferenceStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = ((object)self == other ? 1 : 0) * 3 + 38; next = value; return default; }

    /// <summary>
    /// A null self gives 40, a non-null one 39.
    /// </summary>
    private static bool CheckSelfNullStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (self) { case null: branch = 1; break; default: branch = 0; break; } var value = branch * 1 + 39; next = value; return default; }

    private static AppTabErrors IsNetworkTabForWithStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { int branch; switch (tab) { case INetworkMainTabViewModel: branch = 1; break; default: branch = 0; break; } var step = branch * 4 + 25; next = step; return default; }

    private static bool GetDevicesErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        // Reads through the Devices property instead of the field, stores it in result and jumps
        // to 20, the target shared by all four flag reads.
        var value = errors.Devices;
        result = value;
        next = 20 switch { _ => 20 };
        return default;
    }

    private static bool EqualsObjectStep(ref int next, ref int done, ref int spare, AppTabErrors self, object other)
    {
        // The as cast turns an object of any other type into null, so the typed comparison
        // decides; a boxed bool, for example, arrives there as null.
        var value = self.Equals(other as AppTabErrors);
        done = 0;
        return value;
    }

    private static void SetOverviewStep(ref int next, ref int done, ref int spare, AppTabErrors errors, bool value)
    { errors._overview = value; done = 0; }

    private static AppTabErrors IsDevicesTabForWithStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { int branch; switch (tab) { case IDevicesMainTabViewModel: branch = 1; break; default: branch = 0; break; } var step = branch * 4 + 24; next = step; return default; }

    private static bool EqualsTrueStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = true; done = 0; return value; }

    private static bool GetRoutingStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    { var value = errors._routing; done = 0; return value; }

    private static bool IsDevicesTabForGetStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    { int branch; switch (tab) { case IDevicesMainTabViewModel: branch = 1; break; default: branch = 0; break; } var value = branch * 4 + 13; next = value; return default; }

    private static int GetHashCodeStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    {
        // Combines the equality contract and the four flags with the multiplier -1521134295, in
        // the same order the equality chain compares them, so equal records hash alike. Default
        // bool hashes are 1 for true and 0 for false, so setting only Network adds exactly 1 to
        // the all-false value.
        var value = (((EqualityComparer<Type>.Default.GetHashCode(errors.EqualityContract) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(errors._overview)) * -1521134295
 + EqualityComparer<bool>.Default.GetHashCode(errors._devices)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(errors._routing)) * -1521134295
 + EqualityComparer<bool>.Default.GetHashCode(errors._network);
        done = 0;
        return value;
    }

    /// <summary>
    /// Same pattern as the devices update: a copy with Overview changed is stored in result and
    /// next becomes 31.
    /// </summary>
    private static AppTabErrors WithOverviewErrorStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { var updated = errors with {Overview = value}; result = updated; next = 31; return default; }

    private static bool EqualsNullStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = false; done = 0; return value; }

    private static bool GetOverviewErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        var value = errors.Overview;
        result = value;
        next = 20 switch { _ => 20 };
        return default;
    }

    private static AppTabErrors ReturnErrorsStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    {
        // Returns whatever an earlier step left in result; the tab and value arguments are not
        // read here.
        var copy = result;
        done = 0;
        return copy;
    }

    private static bool GetNetworkErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        var value = errors.Network;
        result = value;
        next = 20 switch { _ => 20 };
        return default;
    }

    /// <summary>
    /// Equal routing flags continue to 50; a mismatch goes to 51.
    /// </summary>
    private static bool CompareRoutingStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (EqualityComparer<bool>.Default.Equals(self._routing, other._routing)) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 1 + 50; next = value; return default; }

    /// <summary>
    /// The contract is this exact type, and CompareContractStep sends any pair whose contracts
    /// differ to 51.
    /// </summary>
    private static Type GetEqualityContractStep(ref int next, ref int done, ref int spare)
    { var value = typeof(AppTabErrors); done = 0; return value; }

    /// <summary>
    /// Same reference, or two nulls, gives 52; otherwise 45.
    /// </summary>
    private static bool CheckOperandReferenceStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = ((object)self == other ? 1 : 0) * 7 + 45; next = value; return default; }

    private static AppTabErrors WithNetworkErrorStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { var updated = errors with {Network = value}; result = updated; next = 31; return default; }

    private static bool ReturnErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        // Returns the value currently held in result.
        var value = result;
        done = 0;
        return value;
    }

    private static bool GetRoutingErrorStep(ref int next, ref int done, ref int spare, ref bool result, IAppTab tab, AppTabErrors errors)
    {
        var value = errors.Routing;
        result = value;
        next = 20 switch { _ => 20 };
        return default;
    }

    private static string AppendClosingStep(ref int next, ref int done, ref int spare, ref StringBuilder builder, ref object boxed, AppTabErrors errors)
    { builder.Append('}'); var value = builder.ToString(); done = 0; return value; }

    /// <summary>
    /// Reads through the properties in the order overview, devices, routing, network, matching the
    /// out parameters.
    /// </summary>
    private static void DeconstructStep(ref int next, ref int done, ref int spare, ref bool overview, AppTabErrors errors, ref bool devices, ref bool routing, ref bool network)
    { overview = errors.Overview; devices = errors.Devices; routing = errors.Routing; network = errors.Network; done = 0; }

    private static AppTabErrors WithRoutingErrorStep(ref int next, ref int done, ref int spare, ref AppTabErrors result, IAppTab tab, AppTabErrors errors, bool value)
    { var updated = errors with {Routing = value}; result = updated; next = 31; return default; }

    /// <summary>
    /// Unlike the other field comparisons, this one returns its outcome directly and ends with done
    /// = 0.
    /// </summary>
    private static bool CompareNetworkStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = EqualityComparer<bool>.Default.Equals(self._network, other._network); done = 0; return value; }

    private static bool GetNetworkStep(ref int next, ref int done, ref int spare, AppTabErrors errors)
    { var value = errors._network; done = 0; return value; }

    private static bool EqualsTypedStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { var value = self.Equals(other); done = 0; return value; }

    private static void SetNetworkStep(ref int next, ref int done, ref int spare, AppTabErrors errors, bool value)
    { errors._network = value; done = 0; }

    private static void SetRoutingStep(ref int next, ref int done, ref int spare, AppTabErrors errors, bool value)
    { errors._routing = value; done = 0; }

    /// <summary>
    /// Matching contracts continue to 47; different contracts jump to 51 (1 × 4 + 47).
    /// </summary>
    private static bool CompareContractStep(ref int next, ref int done, ref int spare, AppTabErrors self, AppTabErrors other)
    { int branch; switch (self.EqualityContract == other.EqualityContract) { case true: branch = 0; break; default: branch = 1; break; } var value = branch * 4 + 47; next = value; return default; }

}
