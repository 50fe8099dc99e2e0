/*
 * Gives why a routing operation is discarded and, as combinable flags, why a device snapshot could
 * not be applied.
 */
using System;

namespace ViewModels.ChannelBasedRouting;

public enum OperationDiscardReason
{
   None,
   UnsupportedInputData,
   DeviceFormatMismatch,
   NothingToChange
}

[Flags]
public enum DeviceSnapshotApplyFailureReason
{
   None = 0,

   SameState = 0b00000001,
   HasFeedbackLoop = 0b00000010,
   DifferentCapabilities = 0b00000100,
   FormatMismatch = 0b00001000,
   DeviceLocked = 0b00010000
}
