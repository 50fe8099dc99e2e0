/*
 * Gives the ChannelRouting control a bindable Level1 property that holds a collapsible port
 * container view model, stored in Avalonia's styled-property system and null until set.
 */
using Avalonia.Controls;
using TelbeVo.Controls.Common.NavigliGraph;
using TelbeVo.Controls.Common;
using Avalonia;
using Avalonia.Markup.Xaml;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class ChannelRouting : UserControl
{
    #region Level 1 (Root): X-Y Port (6AM)

    public static StyledProperty<ICollapsablePortContainerViewModel> Level1Property = AvaloniaProperty.Register<ChannelRouting, ICollapsablePortContainerViewModel>(nameof(Level1));
    public ICollapsablePortContainerViewModel Level1 {
        get => GetValue(Level1Property);
        set => SetValue(Level1Property, value);
    }

    #endregion
}
