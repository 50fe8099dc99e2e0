/*
 * Event data reporting that signaling info changed for one output stream: the constructor stores
 * an entity id, a stream index and a map from ushort keys to bool values, and read-only properties
 * return them unchanged.
 */
using Model.Controller;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace Model.StreamInfo {
    public class OutputStreamSignalingInfoUpdatedEventArgs : EventArgs {
        public OutputStreamSignalingInfoUpdatedEventArgs(EntityId entityId, ushort streamIndex, IReadOnlyDictionary<ushort, bool> signalingInfo) {
            outputId = entityId;
            index = streamIndex;
            isLowLatencyControlChannelSupported = signalingInfo;
        }

        public EntityId EntityId => outputId;
        public ushort StreamIndex => index;
        public IReadOnlyDictionary<ushort, bool> SignalingInfo => isLowLatencyControlChannelSupported;

        #region Private
        private readonly EntityId outputId;
        private readonly ushort index;
        /// <summary>
        /// Holds the caller's dictionary reference as passed, so later changes to the underlying
        /// collection show through SignalingInfo.
        /// </summary>
        private readonly IReadOnlyDictionary<ushort, bool> isLowLatencyControlChannelSupported;
        #endregion
    }
}
