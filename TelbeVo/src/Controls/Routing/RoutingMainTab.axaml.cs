/*
 * Hosts the routing tab and can reset its devices column width.
 */
using Avalonia.Controls;
using TelbeVo.Controls.Routing;

namespace TelbeVo.Controls.Routing;

public partial class RoutingMainTab : UserControl
{
    public RoutingMainTab()
    {
        InitializeComponent();
    }

    public void ResetDevicesColumnWidth()
    {
        // Absolute 400 pixels, overriding any earlier width set on that column.
        xe_Grid_Routing.ColumnDefinitions[0].Width = new GridLength(400d);
    }
}
