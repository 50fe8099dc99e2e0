/*
 * Builds the channel routing control's drop-down menu of two disconnect actions. Each action is
 * wired by binding path names to commands and state on the data context, not to members of this
 * class. Each item is enabled only while an AND of its conditions holds. Both items need no
 * processing and at least one channel connection, and the first also needs a selected talker.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using TelbeVo.Controls.Common;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
    /// <summary>
    /// Returns a new flyout on every call, so each caller gets its own menu tree and bindings. The
    /// flyout opens below its target, aligned to the right edge.
    /// </summary>
    public NavigliFlyout GetMenu()
    {
        // GreaterThanZeroConverter is looked up from this control's resources while the menu is
        // built, so it must be reachable from here when GetMenu runs.
        return new NavigliFlyout()
        {
            Placement = PlacementMode.BottomEdgeAlignedRight,
            Content = new NavigliMenu()
            {
                Items =
                {
                    new NavigliMenuItem()
                    {
                        // The "!IsProcessing" path negates the flag inside the binding. For
                        // example, with IsProcessing false, two connections and a selected talker,
                        // all three inputs are true and the item is enabled. A connection count of
                        // zero disables it.
                        Header = Properties.Resources.CBR_DisconnectChannelsFromSelectedTalker,
                        FontSize = 14,
                        IconWidth = 24,
                        IconHeight = 24,
                        IconPath = "/Assets/Icons/ic-disconnect-selected-talkers.svg",
                        [!MenuItem.CommandProperty] = new Binding("DisconnectChannelsFromSelectedTalkerCommand"),
                        [!IsEnabledProperty] = new MultiBinding()
                        {
                            Converter = BoolConverters.And,
                            Bindings =
                            {
                                new Binding("!IsProcessing"),
                                new Binding("ChannelConnections.Count")
                                {
                                    Converter = (IValueConverter)this.FindResource("GreaterThanZeroConverter")
                                },
                                new Binding("SelectedTalker")
                                {
                                    Converter = ObjectConverters.IsNotNull
                                }
                            }
                        }
                    },
                    new NavigliMenuItem()
                    {
                        Header = Properties.Resources.CBR_DisconnectChannelsFromConnectedTalkers,
                        FontSize = 14,
                        IconWidth = 24,
                        IconHeight = 24,
                        IconPath = "/Assets/Icons/ic-disconnect-all-talkers.svg",
                        [!MenuItem.CommandProperty] = new Binding("DisconnectChannelsFromConnectedTalkersCommand"),
                        [!IsEnabledProperty] = new MultiBinding()
                        {
                            Converter = BoolConverters.And,
                            Bindings =
                            {
                                new Binding("!IsProcessing"),
                                new Binding("ChannelConnections.Count")
                                {
                                    Converter = (IValueConverter)this.FindResource("GreaterThanZeroConverter")
                                }
                            }
                        }
                    }
                }
            }
        };
    }
}
