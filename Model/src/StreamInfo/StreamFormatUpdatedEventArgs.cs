/*
 * Event data for a stream format change: the base class keeps the entity id, stream index and new
 * StreamingFormat in read-only fields. Two sealed subclasses add no members and only tell
 * input-stream updates from output-stream updates by their type.
 */
using System;
using System.ComponentModel.Design;
using Model.Controller;

namespace Model.StreamInfo {
    /// <summary>
    /// Left unsealed so handlers can accept either subclass through this base type.
    /// </summary>
    public class StreamFormatUpdatedEventArgs : EventArgs {
        public StreamFormatUpdatedEventArgs(EntityId entityId, ushort streamIndex, StreamingFormat format) {
            streamId = entityId;
            this.streamIndex = streamIndex;
            streamFormat = format;
        }

        public EntityId EntityId => streamId;
        public ushort StreamIndex => streamIndex;
        public StreamingFormat Format => streamFormat;
        #region Private members
        private readonly EntityId streamId;
        private readonly ushort streamIndex;
        private readonly StreamingFormat streamFormat;
        #endregion
    }

    /// <summary>
    /// The primary constructor passes its arguments straight to the base constructor, and only the
    /// type marks the stream as an input.
    /// </summary>
    public sealed class InputStreamFormatUpdatedEventArgs(EntityId entityId, ushort streamIndex, StreamingFormat format)
        : StreamFormatUpdatedEventArgs(entityId, streamIndex, format) {
    }

    public sealed class OutputStreamFormatUpdatedEventArgs(EntityId entityId, ushort streamIndex, StreamingFormat format)
        : StreamFormatUpdatedEventArgs(entityId, streamIndex, format) {
    }
}
