/*
 * Builds the vendor-and-type table column: it takes a star share of width with an 80-pixel floor,
 * draws cells from a resource template, and sorts and filters on one member.
 */
using Avalonia.Controls;
using Avalonia.Data;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Properties;

namespace TelbeVo.Controls.Routing;

public partial class RoutingDevicesSection : UserControl
{
	public RoutingDevicesSection()
	{
		InitializeComponent();
	}

	private DataTableColumn CreateVendorAndTypeColumn()
	{
		var column = new DataTableColumn();
		column.BeginInit();
		column.Title = TelbeVo.Properties.Resources.Routing_DeviceListHeader_VendorAndType;
		column.Width = new GridLength(1d, GridUnitType.Star);
		column.MinWidth = 80d;
		column.SetValue(DataTableColumn.CellTemplateProperty, this.FindResource("VendorTypeCellTemplate"));
		// Two-way, so filter edits in the column write back to VendorAndTypeFilter.
		column.Bind(DataTableColumn.FilterProperty, new Binding("VendorAndTypeFilter") { Mode = BindingMode.TwoWay });
		column.SortingMemberPath = "VendorAndType";
		column.FilteringMemberPath = "VendorAndType";
		column.EndInit();
		return column;
	}
}
