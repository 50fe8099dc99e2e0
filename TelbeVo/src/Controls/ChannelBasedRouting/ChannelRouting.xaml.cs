/*
 * Keeps the talker and listener channel lists of the routing view scrolled in step, and brings
 * requested streams and channels into view. A coordinator writes a shared vertical offset into
 * whichever channel list its tag selects, while the request handler scrolls each of four lists on
 * its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Diagnostics;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using TelbeVo.Controls.DragAndDrop;
using ViewModels.ChannelBasedRouting;
using ViewModels.Utils;

namespace TelbeVo.Controls.ChannelBasedRouting
{
    public partial class ChannelRouting : UserControl
    {
        private partial class ScrollViewerCoordinator : IScrollViewerCoordinator<double>
        {
            /// <summary>
            /// Write-only: the offset goes to one list chosen by tag, and a tag matching neither
            /// column is ignored.
            /// </summary>
            public double CoordinatedScrollOffset
            {
                set
                {
                    if (Equals(tag, ChannelRoutingViewModel.ListenerChannelsColumnTag))
                    {
                        var listenerChannelsScrollable = _parentView.xe_ListenerChannelsListBox.Scroll;
                        // When Scroll is null the offset is dropped, and otherwise only Y changes
                        // so the horizontal position stays.
                        if (listenerChannelsScrollable != null)
                            listenerChannelsScrollable.Offset = new Vector(listenerChannelsScrollable.Offset.X, value);
                    }
                    else if (Equals(tag, ChannelRoutingViewModel.TalkerChannelsColumnTag))
                    {
                        var talkerChannelsScrollable = _parentView.xe_TalkerChannelsListBox.Scroll;
                        if (talkerChannelsScrollable != null)
                            talkerChannelsScrollable.Offset = new Vector(talkerChannelsScrollable.Offset.X, value);
                    }
                }
            }
        }
    }

    public partial class ChannelRouting
    {
        /// <summary>
        /// Each field is checked separately, so a request may scroll any subset of lists, and a
        /// null or differently typed value skips its list.
        /// </summary>
        private void HandleScrollToItemRequest(ChannelRoutingScrollToItemRequestEventArgs e)
        {
            if (e.TalkerStream is MultitalkerCollapsableStream talkerStream)
                xe_TalkerStreamsListBox.ScrollIntoView(talkerStream);
            if (e.ListenerStream is MultilistenerCollapsableStream listenerStream)
                xe_ListenerStreamsListBox.ScrollIntoView(listenerStream);
            if (e.TalkerChannel is MultitalkerCollapsableChannel talkerChannel)
                xe_TalkerChannelsListBox.ScrollIntoView(talkerChannel);
            if (e.ListenerChannel is MultilistenerCollapsableChannel listenerChannel)
                xe_ListenerChannelsListBox.ScrollIntoView(listenerChannel);
        }
    }
}
