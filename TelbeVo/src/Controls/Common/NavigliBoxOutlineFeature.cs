using System;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// The teeth (pointing out) and voids (pointing in) that a NavigliBox draws on its sides; flags, so
    /// a box can have several ("RightTooth, LeftVoid").
    /// </summary>
    [Flags]
    public enum NavigliBoxOutlineFeature
    {
        None = 0,
        LeftTooth = 1,
        TopTooth = 2,
        RightTooth = 4,
        BottomTooth = 8,
        LeftVoid = 16,
        TopVoid = 32,
        RightVoid = 64,
        BottomVoid = 128,
    }
}
