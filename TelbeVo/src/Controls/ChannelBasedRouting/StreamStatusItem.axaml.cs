/*
 * Code-behind for an Avalonia user control whose constructor loads the control's XAML layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

using TelbeVo.Controls.Common;

namespace TelbeVo.Controls.ChannelBasedRouting;

public partial class StreamStatusItem : UserControl
{
    public StreamStatusItem()
    {
        // Builds the child controls from markup, so it must run before any child is accessed.
        InitializeComponent();
    }
}
