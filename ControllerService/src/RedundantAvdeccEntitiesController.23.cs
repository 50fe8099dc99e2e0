using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ControllerService
{
    /// <summary>
    /// This is a high-level controller.
    /// RedundantAvdeccEntitiesController wraps online AvdeccEntitiesController instances - for each online controller network interface, it handles the redundancy between AVDECC entities that are seen by one or more network interface.
    /// This means that if there are multiple network interfaces which see the same AVDECC entity, they automatically route control messages via the "best", currently online network interface.
    /// </summary>
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        /// <summary>
        /// Every known entity with this id is handled, and each one gets its rate set and its
        /// output formats adjusted.
        /// </summary>
        public void SetAudioUnitSamplingRate(UniqueIdentifier entityId, ushort audioUnitIndex, uint samplingRate)
        {
            IEnumerable<IAvdeccConnection> connections = this.Connections;
            foreach (var entity in this.AvdeccEntities.Where(e => e.EntityId == entityId))
            {
                // every output stream of the entity needs a new matching stream output format
                var currentOutputStreamFormats = new Dictionary<ushort, ulong>();
                foreach (var streamOutput in entity.StreamOutputs)
                {
                    var streamFormat = base.Streams[(entity.EntityId, streamOutput.Index)].StreamFormat;
                    // This captures each output's format before the rate changes, so later checks
                    // use the pre-change format.
                    currentOutputStreamFormats[streamOutput.Index] = streamFormat;
                    connections = connections.Where(c => c.TalkerEntityId == entity.EntityId);
                }

                // This runs once per matching entity, after all of its output formats are
                // recorded.
                SetSamplingRateAndOutStreamFormat(audioUnitIndex, samplingRate, entity, currentOutputStreamFormats);
            }
        }

        /// <summary>
        /// The rate must be set first, because the format checks below test each stream against the
        /// new rate.
        /// </summary>
        private void SetSamplingRateAndOutStreamFormat(ushort audioUnitIndex, uint samplingRate, IAvdeccEntity entity, IDictionary<ushort, ulong> currentOutputStreamFormats)
        {
            // first, set the sampling rate on the audio unit. If this fails, all is lost.
            this.ExecuteOnBestController(entity.EntityId, controller => controller.SetAudioUnitSamplingRate(entity.EntityId, audioUnitIndex, samplingRate));

            // okay, so we need to check which output streams are affected, and set their format accordingly in order to provide an uninterrupted audio stream
            var changedStreamOutputs = new HashSet<ushort>();

            // Each pass marks at least one more stream as changed, and changed streams are never
            // checked again, so this loop runs at most once per output stream plus one final pass.
            while (true)
            {
                // Only streams whose recorded format does not fit the new rate are picked. The
                // recorded formats are the ones captured before the rate change and are not
                // updated after a stream is switched.
                var requiredStreamOutputChanges = currentOutputStreamFormats.Keys.Where(k => !changedStreamOutputs.Contains(k)).Select(k => entity.StreamOutputs[k]).Where(stream => StreamOutputFormatChangeRequired(samplingRate, currentOutputStreamFormats[stream.Index], stream.Formats)). // check if the current output stream format is valid for this sampling rate
                    ToList(); // evaluating at one point in time is needed since everything changes within the loop below
                // An entity with no output streams, or none needing a change, leaves the loop on
                // the first pass.
                if (requiredStreamOutputChanges.Count == 0)
                {
                    // no more changes required, break out.
                    break;
                }

                foreach (var streamOutput in requiredStreamOutputChanges)
                {
                    // The stream's current format is passed so the chosen format can be based on
                    // it.
                    var format = StreamFormatHelper.FindStreamFormatMatchingSampleRate(streamOutput.Formats, samplingRate, currentOutputStreamFormats[streamOutput.Index]);

                    // this might throw, which is fine, as the entity is not in a valid state at all. If it fails in between, we'll get a change notifiecation.
                    this.SetOutputStreamFormat(entity.EntityId, streamOutput.Index, format);

                    // mark the stream output as changed, since we just changed the format
                    changedStreamOutputs.Add(streamOutput.Index);
                }
            }
        }
    }
}
