/*
 * Analytics values for how a device match was made in the import dialog, with Undefined as the
 * first value.
 */
namespace Model.Analytics;

public enum ImportDialogDeviceMatchStrategy
{
	Undefined,
	ClickAndRelease,
	ClickAndHold,
	DragDrop
}
