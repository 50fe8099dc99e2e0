/*
 * Models one collapsible routing row that groups the same-index stream from several devices, with
 * its channel rows held as child items of the CollapsableItem base. Index and Name read only the
 * first entry of Streams, and FullName and IndexRange build display text from those values. The
 * private static helpers read and write the backing fields, and each takes three ref int values.
 * The getters and setters reset exitCode to 0, while the comparer writes a branch number into
 * nextBlock. ConnectionsToNotSelected is a toolkit observable property, and its setter helper
 * raises PropertyChanging before storing the list and PropertyChanged after it.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting
{
    public abstract partial class MultideviceCollapsableStream : CollapsableItem
    {
        private readonly int _itemHeight;

        /// <summary>
        /// Starts as null and keeps that value until SetChosenChildIdx stores one.
        /// </summary>
        private int? _chosenChildIdx = null;

        /// <summary>
        /// Derived classes supply this list. Index and Name read element 0, so it needs at least
        /// one entry before either of them is read.
        /// </summary>
        public abstract IReadOnlyList<ObservableStream> Streams { get; }
        private readonly IReadOnlyCollection<ObservableDevice> _multiplexedDevices;

        /// <summary>
        /// [ObservableProperty] makes the toolkit generate a public ConnectionsToNotSelected
        /// property from this field. The field starts as an empty list, not null.
        /// </summary>
        [ObservableProperty] private List<ConnectionData> _connectionsToNotSelected = [];

        /// <summary>
        /// One stream of each device, all of the same index; the stream rows expand into the list
        /// that shows them.
        /// </summary>
        protected MultideviceCollapsableStream(IList<IRoutingItem> sourceCollection, IReadOnlyCollection<ObservableDevice> devices)
            : base(sourceCollection)
        {
            _multiplexedDevices = devices;
        }

        public IReadOnlyCollection<ObservableDevice> Devices => _multiplexedDevices;

        public int Index => Streams[0].Index;

        public string Name => Streams[0].CommonName;

        /// <summary>
        /// The device names and the stream name, e.g. "Stagebox 1, Stagebox 2: Out 1".
        /// </summary>
        public string FullName => $"{string.Join(", ", Devices.Select(d => d.Name))}: {Name}";

        /// <summary>
        /// The 1-based stream index and the stream's name, as the stream column shows it.
        /// </summary>
        public string IndexRange => $"{Index + 1}  {Name}";

        /// <summary>
        /// Built anew on every read. OfType keeps only the MultideviceStreamChannel entries of
        /// ChildItems, in their existing order, and drops every other item type. Changing the
        /// returned list does not affect ChildItems.
        /// </summary>
        public IReadOnlyList<MultideviceStreamChannel> Channels
        {
            get
            {
                // These three locals only fill the helper's ref parameters. Their values are
                // discarded after the call.
                int nextBlock = 0, exitCode = 0, reserved = 0;
                return GetStreamChannels(ref nextBlock, ref exitCode, ref reserved, this);
            }
        }

        private static IReadOnlyList<MultideviceStreamChannel> GetStreamChannels(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream)
        {
            List<MultideviceStreamChannel> channels = new List<MultideviceStreamChannel>();
            channels.AddRange(stream.ChildItems.OfType<MultideviceStreamChannel>());
            IReadOnlyList<MultideviceStreamChannel> result = channels;
            exitCode = 0;
            return result;
        }

        private static int? GetChosenChildIdx(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream)
        {
            int? chosenIdx = stream._chosenChildIdx;
            exitCode = 0;
            return chosenIdx;
        }

        private static List<ConnectionData> GetConnectionsToNotSelected(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream)
        {
            List<ConnectionData> connections = stream._connectionsToNotSelected;
            exitCode = 0;
            return connections;
        }

        private static void SetChosenChildIdx(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream, int? value)
        {
            // Stores the index without raising any change notification.
            stream._chosenChildIdx = value;

            exitCode = 0;
        }

        private static IReadOnlyCollection<ObservableDevice> GetMultiplexedDevices(
                ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceCollapsableStream stream)
        {
            IReadOnlyCollection<ObservableDevice> devices = stream._multiplexedDevices;
            exitCode = 0;
            return devices;
        }

        private static void ConnectionsToNotSelectedHook(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream, List<ConnectionData> value)
        {
            exitCode = 0;
        }

        private static void CompareConnectionsToNotSelected(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream, List<ConnectionData> value)
        {
            // The static object.Equals falls back to reference comparison for two List instances,
            // because List does not override Equals. A new list with the same ConnectionData
            // entries therefore counts as different and gives nextBlock 10, while the same
            // instance gives 11.
            int isEqual = Equals(stream._connectionsToNotSelected, value) ? 1 : 0;

            int next = isEqual == 0 ? 10 : 11;
            nextBlock = next;
        }

        private static void ApplyFilter(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream, string? filterString, bool hideUnmatched)
        {
            // Keeps every child when the stream matches the filter or when unmatched rows are not
            // hidden, and leaves an empty list otherwise. For example, hideUnmatched false keeps
            // all children whatever filterString holds. ToList copies the list, so later changes
            // to _childItems show only after this runs again.
            stream._filteredChildItems = ChannelRoutingViewModel.FilterPredicate(stream, filterString) || !hideUnmatched
                ? stream._childItems.ToList()
                : new List<IRoutingItem>();

            exitCode = 0;
        }

        private static int GetItemHeight(
                ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceCollapsableStream stream)
        {
            int height = stream._itemHeight;
            exitCode = 0;
            return height;
        }

        private static void SetConnectionsToNotSelected(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceCollapsableStream stream, List<ConnectionData> value)
        {
            // There is no equality check here, so assigning the same list again still notifies
            // listeners.
            stream.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ConnectionsToNotSelected);
            stream._connectionsToNotSelected = value;
            stream.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ConnectionsToNotSelected);

            exitCode = 0;
        }
    }
}
