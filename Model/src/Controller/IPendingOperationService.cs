using System;
using System.Threading.Tasks;

namespace Model.Controller
{
    /// <summary>
    /// Keeps track of whether device operations are still in flight, so the UI can show that it is
    /// busy.
    /// </summary>
    public interface IPendingOperationService : IStartableService
    {
        /// <summary>
        /// Raised only when IsProcessing changes, not for each operation.
        /// </summary>
        event EventHandler<ProcessingChangedEventArgs> IsProcessingChanged;

        bool IsProcessing { get; }

        /// <summary>
        /// Indicates the duration since the first in progress call to <see cref="StartOperation"/> has been made.
        /// </summary>
        TimeSpan InProgressSpan { get; }

        /// <summary>
        /// Indicates the number of pending operations registered since the last start. This is reset when the
        /// <see cref="IsProcessing"/> is false.
        /// </summary>
        int TotalOperationCount { get; }

        /// <summary>
        /// Lets IsProcessing be forced on or off without real device traffic.
        /// </summary>
        Task SimulatePendingOperation(bool isPending);
    }
}
