/*
 * Implements the virtual-controller delegate with no side effects. Every set request is accepted
 * with Success and discarded, and every get returns Success with a fixed default value. None of
 * the methods stores or reads state, so calls can come in any order, and a get never reflects an
 * earlier set.
 */
using System;

namespace ControllerServiceModel
{
    public class VirtualControllerInterfaceDelegate : IVirtualControllerInterfaceDelegate
    {
        /// <summary>
        /// The entity-level setters ignore the entity id, so an unknown id still gets Success.
        /// </summary>
        public AemCommandStatus SetDeviceName(ulong entityId, string deviceName)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus SetStreamInputName(ulong entityId, ushort streamIndex, string streamName)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus SetStreamOutputName(ulong entityId, ushort streamIndex, string streamName)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus SetAudioClusterName(ulong entityId, ushort audioCluster, string clusterName)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus LockEntity(ulong entityId)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus SetConfiguration(ulong entityId, ushort configurationIndex)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnSetName(UInt16 descriptorType, UInt16 descriptorIndex, UInt16 configurationIndex, Port port)
        {
            return AemCommandStatus.Success;
        }
        /// <summary>
        /// The name is returned as null rather than an empty string, even after OnSetName, so a
        /// caller that reads it must handle null.
        /// </summary>
        public AemCommandStatus OnGetName(UInt16 descriptorType, UInt16 descriptorIndex, UInt16 configurationIndex, out string name)
        {
            name = null;
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnSetMediaClockReferencePriority(UInt16 configurationIndex, UInt16 clockDomainIndex, byte priority)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnGetMediaClockReferencePriority(UInt16 configurationIndex, UInt16 clockDomainIndex, out byte priority)
        {
            // Priority always reads 0, whatever OnSetMediaClockReferencePriority was given.
            priority = 0;
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnSetControlValue(UInt16 controlIndex, byte[] packedValues)
        {
            return AemCommandStatus.Success;
        }
        /// <summary>
        /// Echoes the caller's values array back as packedValues. It is the same array reference,
        /// not a copy, so a change to one shows in the other.
        /// </summary>
        public AemCommandStatus OnGetControlValue(UInt16 controlIndex, byte[] values, out byte[] packedValues)
        {
            packedValues = values;
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnSetStreamInputFormat(UInt16 streamInputIndex, UInt64 streamFormatHigh, UInt64 streamFormatLow)
        {
            return AemCommandStatus.Success;
        }
        /// <summary>
        /// Both halves of the stream format read as 0 for any input index, including an index with
        /// no stream; OnGetStreamOutputFormat does the same for outputs.
        /// </summary>
        public AemCommandStatus OnGetStreamInputFormat(UInt16 streamInputIndex, out UInt64 streamFormatHigh, out UInt64 streamFormatLow)
        {
            streamFormatHigh = 0;
            streamFormatLow = 0;
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnSetStreamOutputFormat(UInt16 streamOutputIndex, UInt64 streamFormatHigh, UInt64 streamFormatLow)
        {
            return AemCommandStatus.Success;
        }
        public AemCommandStatus OnGetStreamOutputFormat(UInt16 streamOutputIndex, out UInt64 streamFormatHigh, out UInt64 streamFormatLow)
        {
            streamFormatHigh = 0;
            streamFormatLow = 0;
            return AemCommandStatus.Success;
        }
    }
}
