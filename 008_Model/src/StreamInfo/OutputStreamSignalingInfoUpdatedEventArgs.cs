using Model.Controller;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace Model.StreamInfo {
    public class OutputStreamSignalingInfoUpdatedEventArgs : EventArgs {
        public EntityId OutputId => outputId;
        public ushort Index => index;
        /// <summary>
        /// Keyed by channel number; true marks a channel that supports low-latency control. The
        /// read-only view keeps handlers from changing the entries.
        /// </summary>
        public IReadOnlyDictionary<ushort, bool> IsLowLatencyControlChannelSupported => isLowLatencyControlChannelSupported;

        #region Private
        private readonly EntityId outputId;
        private readonly ushort index;
        private readonly IReadOnlyDictionary<ushort, bool> isLowLatencyControlChannelSupported;
        #endregion
    }
}
