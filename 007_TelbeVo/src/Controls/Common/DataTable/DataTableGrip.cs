using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.Common.DataTable;


public class DataTableGrip : Thumb
{
    /// <summary>
    /// Has no setter, so it stays at its default of zero here.
    /// </summary>
    public int RequiredLevel { get; }
}
