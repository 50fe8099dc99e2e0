/*
 * Sorts table rows for a column and carries a few small members of the table. The nested comparer
 * takes each row's underlying item, reads the value at the column's member path and passes it
 * through the column's converter if one is set. It then orders strings with the shared string
 * comparer, same-typed comparables by their own order, and anything else by its text. A column
 * sorting delegate can replace that result or, when default values are enabled, receive it as a
 * hint.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ViewModels;

namespace TelbeVo.Controls.Common.DataTable
{
    public partial class DataTable : TemplatedControl
    {
        #region Nested types

        private sealed partial class DefaultDataTableComparer : IComparer
        {
            private static readonly IComparer<string> _defaultComparer = Model.Utils.Comparers.NaturalSortComparer;

            private readonly string _memberPath;
            /// <summary>
            /// The comparer never inverts a result itself; the direction only reaches the sorting
            /// delegate.
            /// </summary>
            private readonly ListSortDirection _sortDirection;
            private readonly bool _useDefaultValue;
            private readonly IValueConverter? _converter;
            private readonly Func<object?, object?, int, ListSortDirection, int?, int>? _sortingDelegate;
            private readonly int _index;

            public DefaultDataTableComparer(string memberPath, int index, ListSortDirection sortDirection,
                Func<object?, object?, int, ListSortDirection, int?, int>? sortingDelegate, bool useDefaultValue, IValueConverter? converter)
            {
                _memberPath = memberPath;
                _index = index;
                _sortDirection = sortDirection;
                _sortingDelegate = sortingDelegate;
                _useDefaultValue = useDefaultValue;
                _converter = converter;
            }

            /// <summary>
            /// Compares the two rows' values at the column's member path, each passed through the
            /// column's converter when it has one.
            /// </summary>
            private int CompareCore(object? x, object? y) => CompareObjects(ValueOf(x), ValueOf(y));

            /// <summary>
            /// A row that is not a BaseItem yields null. An empty member path compares the whole
            /// item. The converter gets object as target type and the current culture.
            /// </summary>
            private object? ValueOf(object? row)
            {
                object? value = (row as BaseItem)?.CoreItem;
                if (value is not null && !string.IsNullOrEmpty(_memberPath))
                    value = GetPropertyValue(_memberPath, value);
                return _converter is null ? value : _converter.Convert(value, typeof(object), null, System.Globalization.CultureInfo.CurrentCulture);
            }

            /// <summary>
            /// With a delegate and defaults off, the delegate alone decides with a null hint, and
            /// the default comparison is skipped. With defaults on, the computed result is passed
            /// as its last argument. Without a delegate, the default result is used.
            /// </summary>
            public int Compare(object? x, object? y)
            {
                if (!_useDefaultValue && _sortingDelegate is not null)
                {
                    return _sortingDelegate((x as BaseItem)?.CoreItem, (y as BaseItem)?.CoreItem, _index, _sortDirection, null);
                }
                int defaultResult = CompareCore(x, y);
                if (_useDefaultValue && _sortingDelegate is not null)
                {
                    return _sortingDelegate((x as BaseItem)?.CoreItem, (y as BaseItem)?.CoreItem, _index, _sortDirection, defaultResult);
                }
                return defaultResult;
            }

            /// <summary>
            /// For example, int 5 against long 5 differ in type, so both fall through to text and
            /// compare as "5" against "5". A null value becomes an empty string.
            /// </summary>
            private static int CompareObjects(object? x, object? y)
            {
                if (x is string xString && y is string yString)
                {
                    return _defaultComparer.Compare(xString, yString);
                }
                if (x is IComparable xComparable && y is IComparable yComparable && x.GetType() == y.GetType())
                {
                    return xComparable.CompareTo(yComparable);
                }
                return _defaultComparer.Compare(x?.ToString() ?? string.Empty, y?.ToString() ?? string.Empty);
            }
        }

        #endregion

        #region Property Impl

        public FlyoutBase? ItemContextFlyout
        {
            get => GetValue(ItemContextFlyoutProperty);
            set => SetValue(ItemContextFlyoutProperty, value);
        }

        public Avalonia.Controls.Templates.DataTemplates AlternateTemplates => _alternateTemplates;

        #endregion

        #region Selection

        public void ClearSelection()
        {
            // Requires the list box from the template to be set already.
            _listBox!.SelectedItem = null;
        }

        #endregion
    }
}
