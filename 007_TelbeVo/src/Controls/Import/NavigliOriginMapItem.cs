using TelbeVo.ViewModels;

namespace TelbeVo.Controls.Import;

public partial class NavigliOriginMapItem : NavigliMapItem
{
    private static nint[] _methodHandles;

    /// <summary>
    /// The static constructor runs once, before this class is first used, filling its own table.
    /// </summary>
    static NavigliOriginMapItem() => InitializeMethodHandles();
}
