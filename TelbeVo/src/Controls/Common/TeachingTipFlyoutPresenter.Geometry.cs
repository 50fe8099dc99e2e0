using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

// The callout outline of the teaching tip: the presenter's bounds less the chevron height on the
// side facing the target, with a chevron on that side's centre pointing at the target.
public partial class TeachingTipFlyoutPresenter
{
    private Geometry CreateGeometry(PlacementMode placement)
    {
        var width = Bounds.Width;
        var height = Bounds.Height;
        var chevron = ChevronHeight;
        var geometry = new StreamGeometry();
        using var context = geometry.Open();
        var cursor = new MutablePoint();

        switch (placement)
        {
            case PlacementMode.Top:
            case PlacementMode.TopEdgeAlignedLeft:
            case PlacementMode.TopEdgeAlignedRight:
                // Below the box: the chevron points down.
                context.BeginFigure(cursor.MoveTo(0, 0), true);
                context.LineTo(cursor.MoveTo(width, 0));
                context.LineTo(cursor.MoveBy(0, height - chevron));
                context.LineTo(cursor.MoveTo(width / 2 + chevron, height - chevron));
                context.LineTo(cursor.MoveBy(-chevron, chevron));
                context.LineTo(cursor.MoveBy(-chevron, -chevron));
                context.LineTo(cursor.MoveTo(0, height - chevron));
                break;
            case PlacementMode.Left:
            case PlacementMode.LeftEdgeAlignedTop:
            case PlacementMode.LeftEdgeAlignedBottom:
                // Right of the box: the chevron points right.
                context.BeginFigure(cursor.MoveTo(0, 0), true);
                context.LineTo(cursor.MoveTo(width - chevron, 0));
                context.LineTo(cursor.MoveTo(width - chevron, height / 2 - chevron));
                context.LineTo(cursor.MoveBy(chevron, chevron));
                context.LineTo(cursor.MoveBy(-chevron, chevron));
                context.LineTo(cursor.MoveTo(width - chevron, height));
                context.LineTo(cursor.MoveTo(0, height));
                break;
            case PlacementMode.Right:
            case PlacementMode.RightEdgeAlignedTop:
            case PlacementMode.RightEdgeAlignedBottom:
                // Left of the box: the chevron points left.
                context.BeginFigure(cursor.MoveTo(chevron, 0), true);
                context.LineTo(cursor.MoveTo(width, 0));
                context.LineTo(cursor.MoveTo(width, height));
                context.LineTo(cursor.MoveTo(chevron, height));
                context.LineTo(cursor.MoveTo(chevron, height / 2 + chevron));
                context.LineTo(cursor.MoveBy(-chevron, -chevron));
                context.LineTo(cursor.MoveBy(chevron, -chevron));
                break;
            default:
                // Above the box (Bottom and the rest): the chevron points up.
                context.BeginFigure(cursor.MoveTo(0, chevron), true);
                context.LineTo(cursor.MoveTo(width / 2 - chevron, chevron));
                context.LineTo(cursor.MoveBy(chevron, -chevron));
                context.LineTo(cursor.MoveBy(chevron, chevron));
                context.LineTo(cursor.MoveTo(width, chevron));
                context.LineTo(cursor.MoveTo(width, height));
                context.LineTo(cursor.MoveTo(0, height));
                break;
        }

        context.EndFigure(true);
        return geometry;
    }
}
