/*
 * Record pairing a firmware upgrade progress state with a float progress value.
 */
using System;

namespace ControllerServiceModel
{
    public record FirmwareUpgradeProgressData(FirmwareUpgradeProgressState State, float Progress);
}
