using Avalonia.Controls;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// One cell of a row: the column's cell template, shown while the column is visible.
/// </summary>
public class DataTableCellContainer : ContentControl
{
    public DataTableCellContainer(DataTableColumn column)
    {
        Column = column;
        this[!IsVisibleProperty] = column[!DataTableColumn.IsVisibleProperty];
    }

    public DataTableColumn Column { get; }
}
