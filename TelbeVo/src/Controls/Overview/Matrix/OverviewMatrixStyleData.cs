/*
 * Holds the brushes and pens used to draw the overview matrix and exposes each one through a
 * read-only property. Each instance field starts from a shared static default: a transparent
 * brush, and a pen built from that brush. Instances are made through Create, and the fields keep
 * those defaults unless a constructor sets them.
 */
#region

using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

#endregion

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
///     Provides information about the style of the Overview Matrix.
/// </summary>
public partial class OverviewMatrixStyleData
{
    /// <summary>
    /// Shared transparent brush that every brush field starts from; it is assigned once, in the
    /// static constructor.
    /// </summary>
    private static readonly IBrush _defaultBrush;
    /// <summary>
    /// Shared default pen; all pen fields point to this one instance rather than getting their own.
    /// </summary>
    private static readonly IPen _defaultPen;
    private readonly double _defaultPenThickness;
    /// <summary>
    /// Fourteen brush fields, each starting as the shared default brush and read through M1Brush to
    /// M14Brush.
    /// </summary>
    private readonly IBrush _m1Brush = _defaultBrush;
    private readonly IBrush _m2Brush = _defaultBrush;
    private readonly IBrush _m3Brush = _defaultBrush;
    private readonly IBrush _m4Brush = _defaultBrush;
    private readonly IBrush _m5Brush = _defaultBrush;
    private readonly IBrush _m6Brush = _defaultBrush;
    private readonly IBrush _m7Brush = _defaultBrush;
    private readonly IBrush _m8Brush = _defaultBrush;
    private readonly IBrush _m9Brush = _defaultBrush;
    private readonly IBrush _m10Brush = _defaultBrush;
    private readonly IBrush _m11Brush = _defaultBrush;
    private readonly IBrush _m12Brush = _defaultBrush;
    private readonly IBrush _m13Brush = _defaultBrush;
    private readonly IBrush _m14Brush = _defaultBrush;
    /// <summary>
    /// Thirteen pen fields, one fewer than the brushes, so there is no M14Pen.
    /// </summary>
    private readonly IPen _m1Pen = _defaultPen;
    private readonly IPen _m2Pen = _defaultPen;
    private readonly IPen _m3Pen = _defaultPen;
    private readonly IPen _m4Pen = _defaultPen;
    private readonly IPen _m5Pen = _defaultPen;
    private readonly IPen _m6Pen = _defaultPen;
    private readonly IPen _m7Pen = _defaultPen;
    private readonly IPen _m8Pen = _defaultPen;
    private readonly IPen _m9Pen = _defaultPen;
    private readonly IPen _m10Pen = _defaultPen;
    private readonly IPen _m11Pen = _defaultPen;
    private readonly IPen _m12Pen = _defaultPen;
    private readonly IPen _m13Pen = _defaultPen;

    /// <summary>
    /// Runs before any instance is created, so the instance field initializers read the assigned
    /// defaults rather than null.
    /// </summary>
    static OverviewMatrixStyleData()
    {
        _defaultBrush = Brushes.Transparent;
        // Thickness 1, no dash style, flat caps, mitered joins and a miter limit of 10.
        _defaultPen = new Pen(_defaultBrush, 1, null, PenLineCap.Flat, PenLineJoin.Miter, 10);
    }

    /// <summary>
    ///     Creates a new <see cref="OverviewMatrixStyleData" />.
    /// </summary>
    /// <returns>A new <see cref="OverviewMatrixStyleData" />.</returns>
    public static OverviewMatrixStyleData Create() => new();

    /// <summary>
    /// Each property returns its readonly field, so its value is fixed once the instance is built.
    /// </summary>
    public IBrush M1Brush => _m1Brush;
    public IBrush M2Brush => _m2Brush;
    public IBrush M3Brush => _m3Brush;
    public IBrush M4Brush => _m4Brush;
    public IBrush M5Brush => _m5Brush;
    public IBrush M6Brush => _m6Brush;
    public IBrush M7Brush => _m7Brush;
    public IBrush M8Brush => _m8Brush;
    public IBrush M9Brush => _m9Brush;
    public IBrush M10Brush => _m10Brush;
    public IBrush M11Brush => _m11Brush;
    public IBrush M12Brush => _m12Brush;
    public IBrush M13Brush => _m13Brush;
    public IBrush M14Brush => _m14Brush;

    /// <summary>
    /// The pen properties work the same way as the brush properties, returning their readonly
    /// fields.
    /// </summary>
    public IPen M1Pen => _m1Pen;
    public IPen M2Pen => _m2Pen;
    public IPen M3Pen => _m3Pen;
    public IPen M4Pen => _m4Pen;
    public IPen M5Pen => _m5Pen;
    public IPen M6Pen => _m6Pen;
    public IPen M7Pen => _m7Pen;
    public IPen M8Pen => _m8Pen;
    public IPen M9Pen => _m9Pen;
    public IPen M10Pen => _m10Pen;
    public IPen M11Pen => _m11Pen;
    public IPen M12Pen => _m12Pen;
    public IPen M13Pen => _m13Pen;
}
