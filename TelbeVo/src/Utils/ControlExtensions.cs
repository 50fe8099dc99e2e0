/*
 * Extension helpers for Avalonia controls: hit-testing a point for the nearest control that passes
 * a filter, scrolling a ScrollViewer so a descendant shows, and checking whether an element can
 * take focus. The hit test gathers the controls under the point, then climbs each one's visual
 * ancestors up to, but not including, the root. The scroll helpers act only on controls inside the
 * viewer, and the layout-driven one forces layout so new offsets apply at once.
 */
namespace TelbeVo.Utils;

using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia.Controls.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;

public static class ControlExtensions
{
    public static T? HitTestFindControl<T>(this IInputElement root, Point point,
        bool enabledElementsOnly = true)
        where T : Control
    {
        return (T?)HitTestFindControl(root, point, e => e is T, enabledElementsOnly);
    }

    public static Control? HitTestFindControl(this IInputElement root, Point point,
        Func<IInputElement, bool> filter, bool enabledElementsOnly = true)
    {
        var hits = new HashSet<Control>();
        foreach (var hit in root.GetInputElementsAt(point, enabledElementsOnly).Reverse().OfType<Control>())
        {
            hits.Add(hit);
        }

        // pending is the same set as hits, so removals here also stop a hit from being started
        // from again.
        var pending = hits;
        var visited = new HashSet<Control>();
        while (pending.Count > 0)
        {
            var start = pending.First();
            pending.Remove(start);
            // The chain is the hit plus its visual ancestors, ending before root, so root is never
            // tested and a hit equal to root yields an empty chain.
            var chain = start.GetVisualAncestors().OfType<Control>().Prepend(start).TakeWhile(c => c != root);
            foreach (var candidate in chain)
            {
                // A hit that is also an ancestor of another hit is dropped from pending so it is
                // not walked twice; visited skips ancestors shared between chains.
                pending.Remove(candidate);
                if (visited.Contains(candidate))
                    continue;

                visited.Add(candidate);
                if (filter(candidate))
                    return candidate;
            }
        }

        return null;
    }

    public static void ScrollControlIntoView(this ScrollViewer scrollViewer, Control control)
    {
        if (!scrollViewer.IsVisualAncestorOf(control))
            return;

        // A zero maximum means the content fits and there is nothing to scroll.
        if (scrollViewer.ScrollBarMaximum == Vector.Zero)
            return;

        // Jumping to the end and updating layout first means BringIntoView then scrolls back only
        // as far as needed, so a control above the viewport lands at its top edge.
        scrollViewer.ScrollToEnd();
        scrollViewer.UpdateLayout();
        control.BringIntoView();
        scrollViewer.UpdateLayout();
    }

    public static bool IsFocusable(this InputElement element)
    {
        return element.Focusable && element.IsEffectivelyVisible && element.IsEffectivelyEnabled;
    }

    /// <summary>
    /// Scrolls the viewer at once so that the child's top is at the top of its viewport; a null
    /// child, or one outside the viewer's content, leaves it where it is.
    /// </summary>
    public static void ScrollToChildNow(this ScrollViewer scrollViewer, Control? child)
    {
        if (child == null || scrollViewer.Content is not Visual content)
            return;

        // TranslatePoint gives null when the two share no visual tree; otherwise the child's Y in
        // content coordinates becomes the vertical offset, e.g. a child at Y 250 sets offset Y to
        // 250 while X is kept.
        if (child.TranslatePoint(new Point(0, 0), content) is { } position)
            scrollViewer.Offset = new Vector(scrollViewer.Offset.X, position.Y);
    }
}
