namespace Communication.Interfaces.Controller;

/// <summary>
///     State of a firmware update.
/// </summary>
public enum FirmwareUpdateProgressState
{
    Starting,
    StartError,
    Uploading,
    UploadError,
    Storing,
    StoreError,
    Complete,
}
