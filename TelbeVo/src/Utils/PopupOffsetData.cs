/*
 * Immutable two-double value pair: a main and a side popup offset.
 */
namespace TelbeVo.Utils;

public readonly record struct PopupOffsetData(double MainOffset, double SideOffset);
