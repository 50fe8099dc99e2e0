/*
 * Holds the description of one stream as given at construction: an index, a name, a set of
 * formats, redundant stream indexes, an interface index and a signaling flag. The constructor
 * stores these values and passes only the formats through StreamFormatHelper.ExpandFormats first.
 * Each public property reads its field back through a private static getter that takes the
 * instance.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel;

namespace DrasaZa
{
    public class AvdeccStream : IAvdeccStream
    {
        private readonly UInt16 interfaceIndex;
        private readonly ICollection<UInt64> formats;
        private readonly ICollection<UInt16> listenerStreamSinks;
        private readonly UInt16 maxTransitTime;
        private readonly String name;
        private Boolean bIdentifyControlAvailable;
        private readonly UInt16 index;

        /// <summary>
        /// No argument is checked, so a null name or index collection is stored and later returned
        /// as it is.
        /// </summary>
        public AvdeccStream(UInt16 index, String name, ICollection<UInt64> formats, ICollection<UInt16> redundantStreamIndexes, UInt16 interfaceIndex, Boolean signalingSupported)
        {
            this.index = index;
            this.name = name;
            // Formats returns whatever the helper produced here, not the collection that was
            // passed in.
            this.formats = ExpandFormats(formats);
            // The caller's collection reference is kept rather than copied, so later changes to it
            // show through RedundantStreamIndexes.
            this.listenerStreamSinks = redundantStreamIndexes;
            this.interfaceIndex = interfaceIndex;
            this.bIdentifyControlAvailable = signalingSupported;
        }

        public String DefaultName => GetName(this);

        public UInt16 Index => index;

        public ICollection<UInt16> RedundantStreamIndexes => GetListenerStreamSinks(this);

        public ICollection<UInt64> Formats => GetFormats(this);

        public UInt16 AvbInterfaceIndex => GetInterfaceIndex(this);

        public Boolean SignalingSupported => GetIdentifyControlAvailable(this);


        private static ICollection<UInt64> ExpandFormats(ICollection<UInt64> i)
        {
            return StreamFormatHelper.ExpandFormats(i);
        }

        private static ICollection<UInt16> GetListenerStreamSinks(AvdeccStream i)
        {
            return i.listenerStreamSinks;
        }

        private static ICollection<UInt64> GetFormats(AvdeccStream i)
        {
            return i.formats;
        }

        private static UInt16 GetInterfaceIndex(AvdeccStream i)
        {
            return i.interfaceIndex;
        }

        private static UInt16 GetMaxTransitTime(AvdeccStream i)
        {
            return i.maxTransitTime;
        }

        private static void SetIdentifyControlAvailable(AvdeccStream i, Boolean b)
        {
            i.bIdentifyControlAvailable = b;
        }

        private static Boolean GetIdentifyControlAvailable(AvdeccStream i)
        {
            return i.bIdentifyControlAvailable;
        }

        private static String GetName(AvdeccStream i)
        {
            return i.name;
        }

    }
}
