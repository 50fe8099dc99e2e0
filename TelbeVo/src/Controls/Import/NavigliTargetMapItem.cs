/*
 * Extends NavigliMapItem with a class-wide array of native-sized handles.
 */
namespace TelbeVo.Controls.Import;

public partial class NavigliTargetMapItem : NavigliMapItem
{
    /// <summary>
    /// Static, so all instances share it; distinct from NavigliOriginMapItem's array.
    /// </summary>
    private static nint[] _methodHandles;
}
