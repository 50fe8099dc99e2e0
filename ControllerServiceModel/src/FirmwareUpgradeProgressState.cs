/*
 * Firmware upgrade steps: start, upload and store each have an error state.
 */
namespace ControllerServiceModel
{
	public enum FirmwareUpgradeProgressState
	{
		Starting = 0,
		StartError = 1,
		Uploading = 2,
		UploadError = 3,
		Storing = 4,
		StoreError = 5,
		Complete = 6,
	}
}
