using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.Common.DataTable;


public class DataTableGrip : Thumb
{
    public DataTableGrip(int index) => Index = index;

    /// <summary>
    /// The column whose right edge this grip drags.
    /// </summary>
    public int Index { get; }

    /// <summary>
    /// Has no setter, so it stays at its default of zero here.
    /// </summary>
    public int RequiredLevel { get; }
}
