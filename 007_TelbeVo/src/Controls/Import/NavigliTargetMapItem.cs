using TelbeVo.ViewModels;

namespace TelbeVo.Controls.Import;

public partial class NavigliTargetMapItem : NavigliMapItem
{
    private static nint[] _methodHandles;

    /// <summary>
    /// Runs once per type, so this table stays separate from the origin item's table.
    /// </summary>
    static NavigliTargetMapItem() => InitializeMethodHandles();
}
