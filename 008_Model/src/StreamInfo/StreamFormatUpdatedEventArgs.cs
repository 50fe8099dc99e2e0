using System;
using System.ComponentModel.Design;
using Model.Controller;

namespace Model.StreamInfo {
    /// <summary>
    /// Shared payload for input and output format changes, so one handler taking the base type can
    /// serve both directions.
    /// </summary>
    public class StreamFormatUpdatedEventArgs : EventArgs {
        public EntityId StreamId => streamId;
        public ushort StreamIndex => streamIndex;
        public StreamingFormat StreamFormat => streamFormat;
        #region Private members
        private readonly EntityId streamId;
        private readonly ushort streamIndex;
        private readonly StreamingFormat streamFormat;
        #endregion
    }

    /// <summary>
    /// The sealed subtype alone marks the stream as an input, since the base carries no direction
    /// field.
    /// </summary>
    public sealed class InputStreamFormatUpdatedEventArgs : StreamFormatUpdatedEventArgs {
    }

    public sealed class OutputStreamFormatUpdatedEventArgs : StreamFormatUpdatedEventArgs {
    }
}
