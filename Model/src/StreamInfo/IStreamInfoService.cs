using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.Controller;

namespace Model.StreamInfo
{
    /// <summary>
    /// Says how two stream formats differ; SamplingAndChannelsMismatch means both rate and channel
    /// count differ.
    /// </summary>
    public enum FormatComparisonResult
    {
        Equal,
        ChannelsMismatch,
        SamplingRateMismatch,
        SamplingAndChannelsMismatch,
        FormatMismatch
    }

    public interface IStreamInfoService : IStartableService
    {
        event EventHandler<InputStreamNameUpdatedEventArgs> InputStreamNameUpdated;

        event EventHandler<OutputStreamNameUpdatedEventArgs> OutputStreamNameUpdated;

        event EventHandler<InputStreamFormatUpdatedEventArgs> InputStreamFormatUpdated;

        event EventHandler<OutputStreamFormatUpdatedEventArgs> OutputStreamFormatUpdated;

        event EventHandler<InputStreamDynamicInfoUpdatedEventArgs> InputStreamDynamicInfoUpdated;

        event EventHandler<OutputStreamDynamicInfoUpdatedEventArgs> OutputStreamDynamicInfoUpdated;

        event EventHandler<OutputStreamSignalingInfoUpdatedEventArgs> OutputStreamSignalingInfoUpdated;

        /// <summary>
        /// Returns the input stream name for the given entityId and streamIndex
        /// </summary>
        /// <param name="entityId">the entity id</param>
        /// <param name="streamIndex">the stream index</param>
        /// <returns>The name of the stream or an empty string in case of error</returns>
        string GetInputStreamName(EntityId entityId, ushort streamIndex);

        /// <summary>
        /// Returns the output stream name for the given entityId and streamIndex
        /// </summary>
        /// <param name="entityId">The entity id</param>
        /// <param name="streamIndex">the stream index</param>
        /// <returns>The name of the stream or an empty string in case of error</returns>
        string GetOutputStreamName(EntityId entityId, ushort streamIndex);

        /// <summary>
        /// Gives live state that changes while the stream runs, which the name and format do not.
        /// </summary>
        InputStreamDynamicInfo GetInputStreamDynamicInfo(EntityId entityId, ushort streamIndex);

        OutputStreamDynamicInfo GetOutputStreamDynamicInfo(EntityId entityId, ushort streamIndex);

        Task SetInputStreamName(EntityId entityId, ushort streamIndex, string name);

        Task SetOutputStreamName(EntityId entityId, ushort streamIndex, string name);

        /// <summary>
        /// Sets the presentation time of the stream at the given index.
        /// </summary>
        Task SetPresentationTime(EntityId entityId, ushort index, PresentationTime presentationTime);

        /// <summary>
        /// Returns the stream format for the output stream with the given entityId and streamIndex
        /// </summary>
        /// <param name="entityId">The entity Id</param>
        /// <param name="streamIndex">The index of the stream</param>
        /// <returns>The stream format</returns>
        StreamingFormat GetOutputStreamFormat(EntityId entityId, ushort streamIndex);

        /// <summary>
        /// Returns the stream format for the input stream with the given entityId and streamIndex
        /// </summary>
        /// <param name="entityId">The entity Id</param>
        /// <param name="streamIndex">The index of the stream</param>
        /// <returns>The stream format</returns>
        StreamingFormat GetInputStreamFormat(EntityId entityId, ushort streamIndex);

        /// <summary>
        /// Keyed by ushort index, with one flag for each key.
        /// </summary>
        IReadOnlyDictionary<ushort, bool> GetOutputStreamSignalingInfo(EntityId entityId, ushort streamIndex);
    }
}
