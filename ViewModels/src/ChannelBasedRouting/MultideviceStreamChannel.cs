/*
 * Represents one channel row under a MultideviceCollapsableStream. It holds a fixed 0-based Index,
 * a reference back to that parent, a Label and four bool UI flags: drag-over, invalid drop,
 * connected-to-hovered and mapped. Those five values are toolkit [ObservableProperty] fields, so
 * public properties with change notifications are generated from them. The private static helpers
 * come in three kinds. Getters return a field. Setters raise PropertyChanging, store the value and
 * raise PropertyChanged. Comparers write one of two branch numbers into nextBlock, depending on
 * whether the stored value already equals the new one. The hook helpers only reset exitCode and
 * ignore the value they receive.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;

namespace ViewModels.ChannelBasedRouting
{
    public abstract partial class MultideviceStreamChannel : ObservableObject, IRoutingItem
    {
        [ObservableProperty] private bool _isDragOver;
        [ObservableProperty] private bool _isDropInvalid;

        private readonly int _height;
        /// <summary>
        /// Set once in the constructor, then exposed as Parent and through GetParentItem.
        /// </summary>
        private readonly MultideviceCollapsableStream _parentItem;

        /// <summary>
        /// Unlike the other observable fields, this one is protected, so derived channels can use
        /// it directly. Writing the field itself skips the generated property and its
        /// notifications.
        /// </summary>
        [ObservableProperty] protected string _label = string.Empty;

        /// <summary>
        /// The channel of its parent's streams, 0-based.
        /// </summary>
        protected MultideviceStreamChannel(int index, MultideviceCollapsableStream parent)
        {
            // Index has no setter, so a channel keeps this position for its lifetime. The value is
            // not checked against the parent's channel count.
            Index = index;
            _parentItem = parent;
        }

        public int Index { get; }

        public MultideviceCollapsableStream Parent => _parentItem;
        [ObservableProperty] private bool _isConnectedToHovered;
        [ObservableProperty] private bool _isMapped;

        private static void CompareIsDropInvalid(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            // Boxes both bools and compares them by value. A different value sets nextBlock to 10
            // and the same value sets it to 11. exitCode is left untouched.
            int isEqual = Equals(channel._isDropInvalid, value) ? 1 : 0;

            int next = isEqual == 0 ? 10 : 11;
            nextBlock = next;
        }

        private static void BoolPropertyHook1(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamChannel channel,
                bool value)
        {
            // Takes the new value without using it and only writes exitCode.
            exitCode = 0;
        }

        private static bool GetIsDragOver(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            bool isDragOver = channel._isDragOver;
            exitCode = 0;
            return isDragOver;
        }

        private static string GetLabel(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            string label = channel._label;
            exitCode = 0;
            return label;
        }

        private static void SetIsConnectedToHovered(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            // Notifies even when value equals the stored flag, because nothing compares them
            // first.
            channel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsConnectedToHovered);
            channel._isConnectedToHovered = value;
            channel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsConnectedToHovered);

            exitCode = 0;
        }

        private static void SetIsMapped(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            channel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsMapped);
            channel._isMapped = value;
            channel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsMapped);

            exitCode = 0;
        }

        private static void CompareIsDragOver(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            int isEqual = Equals(channel._isDragOver, value) ? 1 : 0;

            // This comparer uses the pair 6 and 7. For example, a stored false and a value of true
            // gives 6, and true against true gives 7.
            int next = isEqual == 0 ? 6 : 7;
            nextBlock = next;
        }

        private static void BoolPropertyHook2(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamChannel channel,
                bool value)
        {
            exitCode = 0;
        }

        private static void CompareIsConnectedToHovered(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            int isEqual = Equals(channel._isConnectedToHovered, value) ? 1 : 0;

            // A different flag gives 18 and the same flag gives 19.
            int next = isEqual == 0 ? 18 : 19;
            nextBlock = next;
        }

        private static void SetIsDragOver(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            channel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsDragOver);
            channel._isDragOver = value;
            channel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsDragOver);

            exitCode = 0;
        }

        private static void BoolPropertyHook3(
                ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamChannel channel,
                bool value)
        {
            exitCode = 0;
        }

        private static MultideviceCollapsableStream GetParentItem(
                ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamChannel channel)
        {
            MultideviceCollapsableStream parentItem = channel._parentItem;
            exitCode = 0;
            return parentItem;
        }

        private static bool GetIsConnectedToHovered(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            bool isConnectedToHovered = channel._isConnectedToHovered;
            exitCode = 0;
            return isConnectedToHovered;
        }

        private static void SetLabel(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, string value)
        {
            // Same sequence as the bool setters: PropertyChanging, store, PropertyChanged, then
            // exitCode 0.
            channel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.Label);
            channel._label = value;
            channel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.Label);

            exitCode = 0;
        }

        private static int GetHeight(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            int height = channel._height;
            exitCode = 0;
            return height;
        }

        private static void SetIsDropInvalid(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            channel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsDropInvalid);
            channel._isDropInvalid = value;
            channel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsDropInvalid);

            exitCode = 0;
        }

        private static void LabelHook(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, string value)
        {
            exitCode = 0;
        }

        private static bool GetIsMapped(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            bool isMapped = channel._isMapped;
            exitCode = 0;
            return isMapped;
        }

        private static void CompareLabel(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, string value)
        {
            // string overrides Equals, so equal text in separate instances counts as equal. "A"
            // against "A" gives 15, "A" against "B" gives 14, and null against null also gives 15.
            int isEqual = Equals(channel._label, value) ? 1 : 0;

            int next = isEqual == 0 ? 14 : 15;
            nextBlock = next;
        }

        private static bool GetIsDropInvalid(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel)
        {
            bool isDropInvalid = channel._isDropInvalid;

            exitCode = 0;
            return isDropInvalid;
        }

        private static void BoolPropertyHook4(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            exitCode = 0;
        }

        private static void CompareIsMapped(ref int nextBlock,
                ref int exitCode, ref int reserved,
                MultideviceStreamChannel channel, bool value)
        {
            int isEqual = Equals(channel._isMapped, value) ? 1 : 0;

            // A different flag gives 22 and the same flag gives 23.
            int next = isEqual == 0 ? 22 : 23;
            nextBlock = next;
        }
    }
}
