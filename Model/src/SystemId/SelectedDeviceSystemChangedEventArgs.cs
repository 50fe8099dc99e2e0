/*
 * Event arguments carrying the previously and newly selected device systems, both fixed at
 * construction.
 */
namespace Model.SystemId;

public class SelectedDeviceSystemChangedEventArgs(DeviceSystem oldItem, DeviceSystem newItem):
	EventArgs
{
	public DeviceSystem OldItem { get; } = oldItem;

	public DeviceSystem NewItem { get; } = newItem;
}
