/*
 * Carries the new offset of type T to OffsetChanged handlers.
 */
using System;
namespace ViewModels.Utils
{
    public class ScrollViewerCoordinatorOffsetChangedEventArgs<T> : System.EventArgs
    {
        private readonly T newOffset;

        public T NewOffset => newOffset;
    }
}
