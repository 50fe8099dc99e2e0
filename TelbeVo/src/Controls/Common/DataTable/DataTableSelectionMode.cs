namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// How many rows of a <see cref="DataTable"/> can be selected at once.
/// </summary>
public enum DataTableSelectionMode
{
    Single,
    Multiple,

    /// <summary>
    /// No row can be selected; rows act through their own controls.
    /// </summary>
    None,
}
