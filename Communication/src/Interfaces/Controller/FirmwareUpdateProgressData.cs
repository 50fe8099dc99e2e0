namespace Communication.Interfaces.Controller;

/// <summary>
/// Firmware update progress data
/// </summary>
/// <param name="State">Firmware update state</param>
/// <param name="Progress">Firmware update progress</param>
public record FirmwareUpdateProgressData(FirmwareUpdateProgressState State, float Progress);
