/*
 * Computes pixel widths for the columns of a DataTable and adjusts them when one column is resized
 * or its boundary is dragged. TryResolveWidth fills the widths in a fixed order against the
 * table's bounds width: absolute columns and minimum widths first, then auto columns, then star
 * columns, which share the remainder in proportion to their previous widths, and any space still
 * unused goes to auto and then absolute columns. A running "available width" is passed by ref
 * through each step and is charged or refunded by TrySetColumnWidth, which also applies each
 * column's MinWidth, MaxWidth and visibility. OffsetNext moves width between a column and its next
 * visible neighbour, and ResizeColumn takes a column's growth from star, then auto, then absolute
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Model.Utils;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// Extension methods that return new width lists and never write to the DataTable, so the caller
/// decides whether to apply the result.
/// </summary>
public static class DataTableColumnsWidthResolver
{
    // Constants
    private static readonly double _epsilon = 0.05;

    /// <summary>
    /// Resolves widths of columns so that they will fit in total in parent width
    /// </summary>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="oldWidths">List of existing columns widths</param>
    /// <param name="newWidths">List of calculated columns widths</param>
    /// <returns>True if calculated widths differ from existing ones</returns>
    public static bool TryResolveWidth(this DataTable thisDataTable, IList<double> oldWidths,
        out IList<double> newWidths)
    {
        // On every false return the caller gets this empty list, not the old widths.
        newWidths = new List<double>();

        // Bounds.Width is the space being divided, so nothing is computed until the table's
        // measure is valid.
        if (!thisDataTable.IsMeasureValid) return false;

        // full widths
        var calculatedWidths = thisDataTable.Columns.Select(_ => 0.0).ToList();

        // Each step indexes oldWidths by column index, so oldWidths needs at least one entry per
        // column; totalWidth starts at the bounds width and shrinks as steps claim space.
        AssignFixedWidths(ref calculatedWidths, oldWidths, thisDataTable, out var totalWidth);
        AssignAutoWidths(ref calculatedWidths, oldWidths, thisDataTable, ref totalWidth);
        AssignStarWidths(ref calculatedWidths, oldWidths, thisDataTable, ref totalWidth);
        // This only has an effect when the star step left totalWidth above zero, which happens
        // when no visible star column had a nonzero previous width.
        AssignLeftOverSpaceToWhateverIsAvailable(ref calculatedWidths, thisDataTable, ref totalWidth);

        // A change of at most 0.05 in every column is reported as no change, so small rounding
        // drift does not trigger another layout.
        if (CheckAreValuesClose(calculatedWidths, oldWidths)) return false;

        newWidths = calculatedWidths;
        return true;
    }

    /// <summary>
    /// Changes column width taking the difference from the next visible column
    /// </summary>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="column">Column Index</param>
    /// <param name="delta">Requested width change</param>
    /// <returns>List of new columns widths</returns>
    public static IList<double> OffsetNext(this DataTable thisDataTable, int column, double delta)
    {
        // The result starts as a copy of the current widths, so a refused drag returns them
        // unchanged.
        List<double> newWidths = [.. thisDataTable.ColumnsWidth];

        // columnDelta is the requested delta clamped to this column's MinWidth or MaxWidth; a
        // clamp to zero ends the call.
        if (!CheckDeltaCanBeApplied(thisDataTable, column, delta, out var columnDelta))
            return newWidths;

        for (var nextIndex = column + 1; nextIndex < thisDataTable.Columns.Count; nextIndex++)
        {
            if (!thisDataTable.Columns[nextIndex].IsVisible) continue;
            // Example: delta +20 on a 100-wide column with MaxWidth 200 gives columnDelta 20; a
            // 80-wide neighbour with MinWidth 70 allows only nextDelta -10. A neighbour that
            // cannot move at all is skipped in favour of the next visible one.
            if (!CheckDeltaCanBeApplied(thisDataTable, nextIndex, -columnDelta, out var nextDelta)) continue;

            // nextDelta has the opposite sign to columnDelta, so subtracting it here and adding it
            // to the neighbour keeps the sum constant; in the example the widths become 110 and
            // 70.
            newWidths[column] -= nextDelta;
            newWidths[nextIndex] += nextDelta;

            return newWidths;
        }

        // No visible column to the right could absorb the change, so the widths are returned
        // unchanged.
        return newWidths;
    }

    /// <summary>
    /// Sets new column width and narrows other columns if it has grown
    /// </summary>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="column">Column Index</param>
    /// <param name="newWidth">Requested column width</param>
    /// <returns>List of new columns widths</returns>
    public static IReadOnlyList<double> ResizeColumn(this DataTable thisDataTable, int column, double newWidth)
    {
        // delta is negative when the column grows; the Narrow steps move it back toward zero as
        // they take width from other columns.
        var delta = thisDataTable.ColumnsWidth[column] - newWidth;

        var newWidths = thisDataTable.ColumnsWidth.ToList();
        newWidths[column] = newWidth;

        // Stars give width first, then autos, then absolute columns; each step returns at once
        // when delta is already at or above zero, so a column that shrinks frees no space for the
        // others.
        newWidths = NarrowByStars(thisDataTable, newWidths, column, newWidth, ref delta);
        newWidths = NarrowAutosProportionally(thisDataTable, newWidths, column, newWidth, ref delta);
        newWidths = NarrowFixedSizes(thisDataTable, newWidths, column, newWidth, ref delta);

        return newWidths;
    }

    /// <summary>
    /// Assign fixed widths
    /// </summary>
    /// <param name="newWidths">List of new columns widths</param>
    /// <param name="oldWidths">List of existing columns widths</param>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="totalWidth">Total parent width</param>
    private static void AssignFixedWidths(ref List<double> newWidths, IList<double> oldWidths,
        DataTable thisDataTable, out double totalWidth)
    {
        // totalWidth starts as the whole table width and is reduced by every width handed out
        // here.
        totalWidth = thisDataTable.Bounds.Width;
        var index = 0;
        while (!(index >= thisDataTable.Columns.Count))
        {
            var column = thisDataTable.Columns[index];
            // Absolute columns keep their previous width, limited by MinWidth, MaxWidth and the
            // space left; every other column with a positive MinWidth reserves that minimum now.
            if (column.Width.IsAbsolute)
            {
                var newFixedWidth = oldWidths[index];
                newWidths[index] = TrySetColumnWidth(thisDataTable, index, newWidths[index],
                    newFixedWidth, ref totalWidth);
            }
            else if (NumericExtensions.IsGreaterThan(column.MinWidth, 0d))
            {
                newWidths[index] = TrySetColumnWidth(thisDataTable, index, newWidths[index],
                    column.MinWidth, ref totalWidth);
            }

            index++;
        }

        // Below zero the reserved widths exceed the table width, so the overflow is reclaimed from
        // the right.
        if (!NumericExtensions.IsLessThan(totalWidth, 0d)) return;

        // not enough space, shrink columns starting from the last one
        for (var lastIndex = thisDataTable.Columns.Count - 1; lastIndex >= 0; lastIndex--)
        {
            var lastColumn = thisDataTable.Columns[lastIndex];

            // Each column gives up at most its width above MinWidth; example: totalWidth -30, last
            // column 80 with MinWidth 60 gives 20, and the column before gives the remaining 10.
            var actualOffset = Math.Min(newWidths[lastIndex] - lastColumn.MinWidth,
                Math.Abs(totalWidth));

            newWidths[lastIndex] -= actualOffset;
            totalWidth += actualOffset;
        }
    }

    /// <summary>
    /// Assign auto widths
    /// </summary>
    /// <param name="newWidths">List of new columns widths</param>
    /// <param name="oldWidths">List of existing columns widths</param>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="totalWidth">Total parent width</param>
    private static void AssignAutoWidths(ref List<double> newWidths, IList<double> oldWidths,
        DataTable thisDataTable, ref double totalWidth)
    {
        var index = 0;

        while (!(index >= thisDataTable.Columns.Count))
        {
            if (thisDataTable.Columns[index].Width.IsAuto)
            {
                // An auto column with no previous width gets an equal share of the bounds width
                // among visible columns; otherwise it keeps its previous width, within the space
                // left.
                var autoSizedColumnWidth = NumericExtensions.IsCloseTo(oldWidths[index], 0d)
                    ? MeasureAutoSizeForColumn(thisDataTable)
                    : oldWidths[index];

                newWidths[index] = TrySetColumnWidth(
                    thisDataTable,
                    index,
                    newWidths[index],
                    autoSizedColumnWidth,
                    ref totalWidth);
            }

            index++;
        }
    }

    //Assign Stars
    private static void AssignStarWidths(
        ref List<double> newWidths,
        IList<double> oldWidths,
        DataTable thisDataTable,
        ref double totalWidth)
    {
        // minimal widths of star columns were already taken from the total width
        var availableWidth = totalWidth + thisDataTable.Columns
            .Where(column => column.Width.IsStar && column.IsVisible)
            .Sum(column => column.MinWidth);

        // oldStarsWidth is the base for the proportional split; example: available 300 and old
        // star widths 60 and 40 give ratio 3 and new widths 180 and 120.
        var oldStarsWidth = thisDataTable.Columns
            .Select((column, index) => column.Width.IsStar && column.IsVisible ? oldWidths[index] : 0d)
            .Sum();

        // With no previous star widths there is nothing to scale by, so star columns keep what
        // AssignFixedWidths gave them and totalWidth stays for the left-over step.
        if (oldStarsWidth == 0d) return;

        var ratio = availableWidth / oldStarsWidth;
        var debt = 0d;

        for (var index = 0; index < thisDataTable.Columns.Count; index++)
        {
            var col = thisDataTable.Columns[index];
            if (!col.Width.IsStar) continue;

            if (!col.IsVisible)
            {
                newWidths[index] = 0d;
                continue;
            }

            var starWidth = oldWidths[index] * ratio;

            // debt is positive when raising a column to MinWidth overspent the available width and
            // negative when capping at MaxWidth left some unused.
            if (NumericExtensions.IsLessThan(starWidth, col.MinWidth))
            {
                newWidths[index] = col.MinWidth;
                debt += col.MinWidth - starWidth;
            }
            else if (NumericExtensions.IsGreaterThan(starWidth, col.MaxWidth))
            {
                newWidths[index] = col.MaxWidth;
                debt += col.MaxWidth - starWidth;
            }
            else
            {
                newWidths[index] = starWidth;
            }
        }

        RedistributeDebt(ref newWidths, thisDataTable, debt);
        // The star columns are taken to fill all remaining space, which stops the left-over step
        // from handing out more.
        totalWidth = 0d;
    }

    /// <summary>
    /// Spreads a star-column debt over the visible star columns: positive debt is taken from the
    /// widest columns down to MinWidth, negative debt is given to the narrowest up to MaxWidth, and
    /// a column that reaches its limit is marked full and left out.
    /// </summary>
    private static void RedistributeDebt(ref List<double> newWidths, DataTable thisDataTable, double debt)
    {
        if (NumericExtensions.IsGreaterThan(debt, _epsilon))
        {
            // Sorted ascending by width, so the widest columns are at the end and are shrunk
            // first. Index here is the column's index in the table.
            var sortedColumns = newWidths
                .Select((width, index) => (width, index))
                .Where(c => thisDataTable.Columns[c.index].Width.IsStar)
                .OrderBy(c => c.width)
                .Select(c => new ColData(c.index, c.width)
                {
                    IsFull = !thisDataTable.Columns[c.index].IsVisible
                })
                .ToList();

            // Each pass lowers the widest non-full columns toward the next narrower width, and the
            // loop ends when the debt is paid or every column is full.
            while (NumericExtensions.IsGreaterThan(debt, 0d))
            {
                if (sortedColumns.All(cd => cd.IsFull)) return;

                // nextColumn is the widest non-full column narrower than the widest one; the
                // columns after it in ascending order are the ones lowered this pass.
                var nextColumn = sortedColumns
                    .Where(cd => !cd.IsFull)
                    .LastOrDefault(cd => NumericExtensions.IsLessThan(cd.Width, sortedColumns[^1].Width));

                var columnsToDecrease = sortedColumns.Where(cd => !cd.IsFull).ToList();
                var partialDecrease = debt / columnsToDecrease.Count;

                if (nextColumn != null)
                {
                    columnsToDecrease = sortedColumns
                        .Where(cd => !cd.IsFull && sortedColumns.IndexOf(cd) > sortedColumns.IndexOf(nextColumn))
                        .ToList();

                    if (columnsToDecrease.Count == 0) return;

                    // This is how much those columns can lose before they reach nextColumn's
                    // width; if that is less than the debt, the step is limited to it.
                    var amountToDecreaseBy =
                        Math.Abs(nextColumn.Width - columnsToDecrease[0].Width) * columnsToDecrease.Count;

                    if (NumericExtensions.IsLessThan(amountToDecreaseBy, debt))
                        partialDecrease = amountToDecreaseBy / columnsToDecrease.Count;
                }

                foreach (var cd in columnsToDecrease)
                {
                    var minWidth = thisDataTable.Columns[cd.Index].MinWidth;

                    // A column that would fall below MinWidth is set to MinWidth, pays only what
                    // it had above it and takes no further part.
                    if (NumericExtensions.IsLessThan(cd.Width - partialDecrease, minWidth))
                    {
                        var decrease = cd.Width - minWidth;
                        cd.Width = minWidth;
                        cd.IsFull = true;
                        debt -= decrease;
                    }
                    else
                    {
                        cd.Width -= partialDecrease;
                        debt -= partialDecrease;
                    }

                    newWidths[cd.Index] = cd.Width;
                }
            }
        }
        else if (NumericExtensions.IsLessThan(debt, -_epsilon))
        {
            // Negative debt is width that clamping at MaxWidth left unused; it is given to the
            // narrowest star columns, mirroring the branch above.
            var excess = Math.Abs(debt);

            var sortedColumns = newWidths
                .Select((width, index) => (width, index))
                .Where(c => thisDataTable.Columns[c.index].Width.IsStar)
                .OrderByDescending(c => c.width)
                .Select(c => new ColData(c.index, c.width)
                {
                    IsFull = !thisDataTable.Columns[c.index].IsVisible
                })
                .ToList();

            while (NumericExtensions.IsGreaterThan(excess, 0d))
            {
                if (sortedColumns.All(cd => cd.IsFull)) return;

                // nextColumn is the narrowest non-full column wider than the narrowest non-full
                // one; the columns after it in descending order are raised toward its width.
                var nextColumn = sortedColumns
                    .Where(cd => !cd.IsFull)
                    .LastOrDefault(cd => NumericExtensions.IsGreaterThan(cd.Width, sortedColumns.Last(c => !c.IsFull).Width));

                var columnsToIncrease = sortedColumns.Where(cd => !cd.IsFull).ToList();
                var partialIncrease = excess / columnsToIncrease.Count;

                if (nextColumn != null)
                {
                    columnsToIncrease = sortedColumns
                        .Where(cd => !cd.IsFull && sortedColumns.IndexOf(cd) > sortedColumns.IndexOf(nextColumn))
                        .ToList();

                    if (columnsToIncrease.Count == 0) return;

                    // The raise for this pass is limited to the gap up to nextColumn, so the
                    // narrowest columns catch up step by step rather than passing it.
                    var amountToIncreaseBy = (nextColumn.Width - columnsToIncrease[0].Width) * columnsToIncrease.Count;

                    if (NumericExtensions.IsLessThan(amountToIncreaseBy, excess))
                        partialIncrease = amountToIncreaseBy / columnsToIncrease.Count;
                }

                foreach (var cd in columnsToIncrease)
                {
                    var maxWidth = thisDataTable.Columns[cd.Index].MaxWidth;

                    // A column that would pass MaxWidth is set to MaxWidth, takes only what fits
                    // and is marked full.
                    if (NumericExtensions.IsGreaterThan(cd.Width + partialIncrease, maxWidth))
                    {
                        var increase = maxWidth - cd.Width;
                        cd.Width = maxWidth;
                        cd.IsFull = true;
                        excess -= increase;
                    }
                    else
                    {
                        cd.Width += partialIncrease;
                        excess -= partialIncrease;
                    }

                    newWidths[cd.Index] = cd.Width;
                }
            }
        }
    }

    /// <summary>
    /// Hands out width still unclaimed after the other steps: first equal shares to auto columns,
    /// then whatever they could not take to absolute columns.
    /// </summary>
    private static void AssignLeftOverSpaceToWhateverIsAvailable(
        ref List<double> newWidths,
        DataTable thisDataTable,
        ref double totalWidth)
    {
        if (NumericExtensions.IsLessThanOrCloseTo(totalWidth, 0d)) return;

        // first give left over space to auto columns
        var totalAutoColumns = thisDataTable.Columns.Count(column => column.Width.IsAuto);

        if (totalAutoColumns > 0)
        {
            // The share is computed once; TrySetColumnWidth still limits each column to its
            // MaxWidth and to what is left of totalWidth.
            var equalWidth = totalWidth / totalAutoColumns;

            for (var index = 0; index < thisDataTable.Columns.Count; index++)
            {
                if (!thisDataTable.Columns[index].Width.IsAuto) continue;

                newWidths[index] = TrySetColumnWidth(
                    thisDataTable,
                    index,
                    newWidths[index],
                    newWidths[index] + equalWidth,
                    ref totalWidth);
            }
        }

        if (NumericExtensions.IsLessThanOrCloseTo(totalWidth, 0d)) return;

        // then to fixed columns
        for (var index = 0; index < thisDataTable.Columns.Count; index++)
        {
            // Each absolute column in turn is offered all the remaining width, so the first one
            // with room under MaxWidth takes as much as it can.
            if (!thisDataTable.Columns[index].Width.IsAbsolute) continue;

            newWidths[index] = TrySetColumnWidth(
                thisDataTable,
                index,
                newWidths[index],
                newWidths[index] + totalWidth,
                ref totalWidth);
        }
    }

    /// <summary>
    /// Shrinks star columns in proportion to their widths to pay the growth held in delta; example:
    /// delta -30 with star widths 100 and 200 gives ratio -0.1, changes -10 and -20, and delta ends
    /// at 0.
    /// </summary>
    private static List<double> NarrowByStars(DataTable thisDataTable, List<double> newWidths, int appearingIndex,
        double newWidth, ref double delta)
    {
        if (NumericExtensions.IsGreaterThanOrCloseTo(delta, 0d)) return newWidths;

        // Each star width is truncated to an int before summing, so the ratio is based on whole
        // pixels.
        var starsWidth = thisDataTable.Columns
            .Select((column, index) =>
                column.Width.IsStar && index != appearingIndex ? (int)newWidths[index] : 0)
            .Sum();

        var ratio = delta / starsWidth;

        for (var index = 0; index < thisDataTable.Columns.Count; index++)
        {
            if (index == appearingIndex) continue;
            if (!thisDataTable.Columns[index].Width.IsStar) continue;

            // Passing delta as the available width makes each shrink add its freed amount back
            // into delta; a column held at MinWidth frees nothing and the rest passes on to autos.
            var change = newWidths[index] * ratio;
            newWidths[index] = TrySetColumnWidth(thisDataTable, index, newWidths[index],
                newWidths[index] + change, ref delta);
        }

        return newWidths;
    }

    /// <summary>
    /// Same proportional shrink as NarrowByStars, applied to auto columns with whatever delta the
    /// stars left.
    /// </summary>
    private static List<double> NarrowAutosProportionally(DataTable thisDataTable, List<double> newWidths,
        int appearingIndex, double newWidth, ref double delta)
    {
        if (NumericExtensions.IsGreaterThanOrCloseTo(delta, 0d)) return newWidths;

        var autosWidth = thisDataTable.Columns
            .Select((column, index) =>
                column.Width.IsAuto && index != appearingIndex ? newWidths[index] : 0d)
            .Sum();

        var ratio = delta / autosWidth;

        for (var index = 0; index < thisDataTable.Columns.Count; index++)
        {
            if (index == appearingIndex) continue;
            if (!thisDataTable.Columns[index].Width.IsAuto) continue;

            var change = newWidths[index] * ratio;
            newWidths[index] = TrySetColumnWidth(thisDataTable, index, newWidths[index],
                newWidths[index] + change, ref delta);
        }

        return newWidths;
    }

    /// <summary>
    /// Absolute columns are shrunk one after another, each by all of the remaining delta, until
    /// MinWidth stops it or delta reaches zero.
    /// </summary>
    private static List<double> NarrowFixedSizes(DataTable thisDataTable, List<double> newWidths,
        int appearingIndex, double newWidth, ref double delta)
    {
        if (NumericExtensions.IsGreaterThanOrCloseTo(delta, 0d)) return newWidths;

        for (var index = 0; index < thisDataTable.Columns.Count; index++)
        {
            if (index == appearingIndex) continue;
            if (!thisDataTable.Columns[index].Width.IsAbsolute) continue;

            newWidths[index] = TrySetColumnWidth(thisDataTable, index, newWidths[index],
                newWidths[index] + delta, ref delta);
        }

        return newWidths;
    }

    /// <summary>
    /// Clamps delta so that the column stays within MinWidth and MaxWidth, and reports false when
    /// the clamped change is close to zero; a hidden column gives 0 but reports true.
    /// </summary>
    private static bool CheckDeltaCanBeApplied(DataTable thisDataTable, int index, double delta,
        out double allowedDelta)
    {
        var column = thisDataTable.Columns[index];
        var columnWidth = thisDataTable.ColumnsWidth[index];

        if (!column.IsVisible)
        {
            allowedDelta = 0d;
            return true;
        }

        if (double.IsNegative(delta))
        {
            // maxDecrease is zero or negative, so Math.Max picks the smaller shrink of the request
            // and the room above MinWidth.
            var maxDecrease = column.MinWidth - columnWidth;
            allowedDelta = Math.Max(delta, maxDecrease);
        }
        else
        {
            var maxIncrease = column.MaxWidth - columnWidth;
            allowedDelta = Math.Min(delta, maxIncrease);
        }

        return !NumericExtensions.IsCloseTo(allowedDelta, 0d);
    }

    /// <summary>
    /// A null oldWidths counts as changed; otherwise every old entry must be within _epsilon of the
    /// calculated one.
    /// </summary>
    private static bool CheckAreValuesClose(IList<double> calculatedWidths, IList<double> oldWidths)
    {
        if (oldWidths == null) return false;

        for (var index = 0; index < oldWidths.Count; index++)
        {
            if (!NumericExtensions.IsCloseTo(oldWidths[index], calculatedWidths[index], _epsilon))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Trying to set new column width
    /// </summary>
    /// <param name="thisDataTable">Parent DataTable</param>
    /// <param name="index">Column Index</param>
    /// <param name="oldWidth">Had width</param>
    /// <param name="canditateWidth">Candidate width</param>
    /// <param name="availiableWidth">Initial avaliable width</param>
    /// <returns>Return actual set width</returns>
    private static double TrySetColumnWidth(
        DataTable thisDataTable,
        int index,
        double oldWidth,
        double canditateWidth,
        ref double availiableWidth)
    {
        // Returns the width a column actually gets and adjusts availiableWidth by what it spent or
        // freed. Hidden columns return 0 and refund their width, a column below MinWidth is first
        // raised to it, and the candidate is clamped to MinWidth and MaxWidth.
        var column = thisDataTable.Columns[index];
        var targetWidth = canditateWidth;
        var bestWidth = oldWidth;

        // hidden column gives its width back
        if (!column.IsVisible)
        {
            availiableWidth += oldWidth;
            return 0d;
        }

        // Raising to MinWidth is charged even when it drives availiableWidth negative.
        if (NumericExtensions.IsLessThan(oldWidth, column.MinWidth))
        {
            bestWidth = column.MinWidth;
            availiableWidth -= column.MinWidth - oldWidth;
        }

        if (NumericExtensions.IsGreaterThan(canditateWidth, column.MaxWidth))
            targetWidth = column.MaxWidth;
        else if (NumericExtensions.IsLessThan(canditateWidth, column.MinWidth))
            targetWidth = column.MinWidth;

        var delta = targetWidth - bestWidth;

        if (NumericExtensions.IsGreaterThan(delta, 0d))
        {
            // Growth happens in full only when enough width is left; example: old 100, candidate
            // 150, available 30 gives 130 and leaves 0.
            if (NumericExtensions.IsGreaterThanOrCloseTo(availiableWidth, delta))
            {
                bestWidth = targetWidth;
                availiableWidth -= delta;
            }
            else
            {
                // With availiableWidth already negative, Math.Max stops growth instead of
                // shrinking the column.
                var increase = Math.Max(0d, availiableWidth);
                bestWidth += increase;
                availiableWidth -= increase;
            }
        }
        else if (NumericExtensions.IsLessThan(delta, 0d))
        {
            // Shrinking always succeeds; subtracting the negative delta returns the freed width to
            // availiableWidth.
            bestWidth += delta;
            availiableWidth -= delta;
        }

        return bestWidth;
    }

    /// <summary>
    /// The auto size is an equal share of the bounds width per visible column and does not depend
    /// on the column's content.
    /// </summary>
    private static double MeasureAutoSizeForColumn(DataTable thisDataTable)
    {
        return thisDataTable.Bounds.Width /
               thisDataTable.Columns.Where(column => column.IsVisible).Count();
    }

    /// <summary>
    /// Working state for one star column in RedistributeDebt: its current width, and IsFull once it
    /// is hidden or has reached its MinWidth or MaxWidth.
    /// </summary>
    private sealed class ColData
    {
        public int Index { get; }
        public double Width { get; set; }
        public bool IsFull { get; set; }

        public ColData(int index, double width)
        {
            this.Index = index;
            this.Width = width;
        }
    }
}
