using System;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common;

/// <summary>
/// A numeric up-down in the program's look (the count of virtual devices to add); it takes the
/// Fluent NumericUpDown's theme.
/// </summary>
public class NavigliNumericUpDown : NumericUpDown
{
    protected override Type StyleKeyOverride => typeof(NumericUpDown);
}
