/*
 * Extends NavigliMapItem with a class-wide array of native-sized handles.
 */
namespace TelbeVo.Controls.Import;

public partial class NavigliOriginMapItem : NavigliMapItem
{
    /// <summary>
    /// Static, so all instances share it; NavigliTargetMapItem keeps its own separate array.
    /// </summary>
    private static nint[] _methodHandles;
}
