/*
 * Reads the sort direction an Avalonia DataGrid column currently shows, and compares grid rows by
 * the string value of a column's bound property. GetSortingDirection reaches into the column's
 * non-public header cell and its sorting state. GetColumnFromDataGrid uses it to find the sorted
 * column. Both comparers read each row's bound property by reflection and pass the strings to a
 * supplied string comparer. NonMilanComparer first orders ObservableDevice rows by MilanCompliance
 * when either row is CompliantAsNonMaster, choosing the sign from the column's live sort
 * direction.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Model;
using ViewModels;
using ViewModels.CommonObservables;

namespace TelbeVo.Utils;

public static class DataGridUtils
{
    public static ListSortDirection? GetSortingDirection(DataGridColumn column)
    {
        // The header cell comes from the private field "_headerCell"; if that field is missing or
        // not yet set, the result is null and the method returns null.
        var header = typeof(DataGridColumn)
            .GetField("_headerCell", BindingFlags.Instance | BindingFlags.NonPublic)
            ?.GetValue(column) as DataGridColumnHeader;
        
        if (header is null)
            return null;

        var currentSortingStateProperty = typeof(DataGridColumnHeader)
            .GetProperty("CurrentSortingState", BindingFlags.Instance | BindingFlags.NonPublic);
        
        // The cast yields null when the property is absent or holds no value, so callers can treat
        // null as "not sorted".
        return currentSortingStateProperty?.GetValue(header) as ListSortDirection?;
    }
    
    public static string? GetValueViaReflectionAsString(object obj, string propertyName)
    {
        // Only public instance properties are found; a missing property, an empty name or a
        // non-string value all give null.
        var propertyInfo = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        var value = propertyInfo?.GetValue(obj);
        return value as string;
    }

    public static DataGridColumn? GetColumnFromDataGrid(DataGrid dataGrid)
    {
        // Returns the first column whose header reports a direction, or null when no column is
        // sorted.
        return dataGrid.Columns.FirstOrDefault(column => GetSortingDirection(column) is not null);
    }
}

public class NonMilanComparer(
    DataGridColumn column,
    IComparer<string> baseComparer
) : System.Collections.IComparer
{
    private readonly DataGridColumn _column = column;
    /// <summary>
    /// Path of the column's Binding; unbound columns or other binding types give an empty path, so
    /// every value reads as null and the base comparer gets two nulls.
    /// </summary>
    private readonly string _memberPath = ((column as DataGridBoundColumn)?.Binding as Avalonia.Data.Binding)?.Path ?? string.Empty;
    private readonly IComparer<string> _baseComparer = baseComparer;
    
    public int Compare(object? x, object? y)
    {
        // Rows that are not devices compare as equal.
        if (x is not ObservableDevice xDevice)
            return 0;
        if (y is not ObservableDevice yDevice)
            return 0;
        
        if (xDevice.MilanCompliance == MilanCompliance.CompliantAsNonMaster || yDevice.MilanCompliance == MilanCompliance.CompliantAsNonMaster)
        {
            // Difference of the two enum values; for example a distance of 2 returns -2 while the
            // column sorts ascending and 2 otherwise.
            var distance = xDevice.MilanCompliance - yDevice.MilanCompliance;
            if (distance != 0)
            {
                var sortingDirection = DataGridUtils.GetSortingDirection(_column);
                return sortingDirection == ListSortDirection.Ascending ? -distance : distance;
            }
        }

        return _baseComparer.Compare(DataGridUtils.GetValueViaReflectionAsString(x, _memberPath), DataGridUtils.GetValueViaReflectionAsString(y, _memberPath));
    }
}

public class NaturalSortComparer(DataGridColumn column, IComparer<string> baseComparer) : System.Collections.IComparer
{
    private readonly string _memberPath = ((column as DataGridBoundColumn)?.Binding as Avalonia.Data.Binding)?.Path ?? string.Empty;
    private readonly System.Collections.Generic.IComparer<string> _baseComparer = baseComparer;

    public int Compare(object? x, object? y)
    {
        // Comparer<object?>.Default puts null before any non-null value and treats two nulls as
        // equal.
        if (x is null || y is null)
            return Comparer<object?>.Default.Compare(x, y);
        return _baseComparer.Compare(DataGridUtils.GetValueViaReflectionAsString(x, _memberPath), DataGridUtils.GetValueViaReflectionAsString(y, _memberPath));
    }
}
