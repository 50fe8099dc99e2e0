/*
 * Lets scroll viewers, picked by a tag object, get and request offsets of type T, and tells
 * listeners through OffsetChanged when an offset changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace ViewModels.Utils
{
    public interface IScrollViewerCoordinator<T>
    {
        void RequestOffsetChange(
            [DisallowNull] object? targetScrollTag,
            T newOffset );

        T GetOffsetData(
            [DisallowNull] object? targetScrollTag );

        T GetOffsetData()
            => GetOffsetData( null );

        event EventHandler<ScrollViewerCoordinatorOffsetChangedEventArgs<T>> OffsetChanged;
    }
}
