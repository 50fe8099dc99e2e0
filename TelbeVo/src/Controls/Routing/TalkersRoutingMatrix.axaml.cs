using System.Linq;
using Avalonia.Controls;
using Avalonia;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using ViewModels.Routing;
using Avalonia.Interactivity;
using Avalonia.Threading;
using TelbeVo.Controls.Common;
using TelbeVo.Utils;

namespace TelbeVo.Controls.Routing;

public partial class TalkersRoutingMatrix : UserControl, IRoutingMatrix
{
    public static readonly StyledProperty<ITalkersRoutingMatrixViewModel> ViewModelProperty = AvaloniaProperty.Register<TalkersRoutingMatrix, ITalkersRoutingMatrixViewModel>(nameof(ViewModel), null);

    public TalkersRoutingMatrix()
    {
        InitializeComponent();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Subscribes on each new view model and unsubscribes the previous one; the current one is
        // also detached on unload and attached again on load.
        if (change.Property == ViewModelProperty)
        {
            if (change.OldValue is ITalkersRoutingMatrixViewModel oldViewModel)
                oldViewModel.ScrollRequest -= ScrollToView;
            if (ViewModel is not null)
                ViewModel.ScrollRequest += ScrollToView;
        }
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        if (ViewModel is not null)
        {
            ViewModel.ScrollRequest -= ScrollToView;
            ViewModel.ScrollRequest += ScrollToView;
        }
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);
        if (ViewModel is not null)
            ViewModel.ScrollRequest -= ScrollToView;
    }

    public ITalkersRoutingMatrixViewModel ViewModel
    {
        get { return GetValue(ViewModelProperty); }
        set { SetValue(ViewModelProperty, value); }
    }

    /// <summary>
    /// Handles stream, channel group and channel independently, so one request can expand and
    /// scroll both lists and then open the channel's name editor.
    /// </summary>
    private void ScrollToView(object sender, RoutingTabTalkerScrollToItemRequestEventArgs e)
    {
        // Post the actual scroll and expanding action onto the ui thread because when new content is selected we also use ScrollToView() but
        // ScrollToView() gets called from a setter in the middle of loading the new content
        // By using Post() we can wait until loading the new content is finished
        Dispatcher.UIThread.Post(() =>
        {
            if (e.Stream != null)
            {
                var container = xe_OutputStreams.ContainerFromItem(e.Stream);
                // First() throws when a realized container has no NavigliExpander; only a missing
                // container yields null and skips expand and scroll.
                var expander = container?.GetSelfAndVisualDescendants().OfType<NavigliExpander>().First();
                expander?.Expand();
                xe_StreamsScrollViewer.ScrollToChildNow(expander?.HeaderContainer);
            }

            if (e.ChannelGroup != null)
            {
                var container = xe_ChannelsItems.ContainerFromItem(e.ChannelGroup);
                var expander = container?.GetSelfAndVisualDescendants().OfType<NavigliExpander>().First();
                expander?.Expand();
                xe_ChannelsScrollViewer.ScrollToChildNow(expander?.HeaderContainer);
            }

            if (e.Channel != null)
            {
                // Without a target group, the channel is looked up in the first group, so
                // ChannelGroups must hold at least one group when only a channel is requested.
                var group = e.ChannelGroup ?? (ViewModel as TalkersRoutingMatrixViewModel)?.ChannelGroups[0];
                var groupContainer = xe_ChannelsItems.ContainerFromItem(group);
                var expander = groupContainer?.GetSelfAndLogicalDescendants().OfType<ChannelGroup>().First().Expander;
                expander?.Expand();

                // The channel can only be reached when its group is realized.
                if (groupContainer is null)
                    return;
                var container = groupContainer.GetSelfAndLogicalDescendants().OfType<ChannelGroup>()
                    .First()
                    .xe_ChannelsList
                    .ContainerFromItem(e.Channel);
                // Bringing the channel into view and then updating the layout lets the flyout
                // below open at the channel's position after scrolling.
                container.BringIntoView();
                xe_ChannelsScrollViewer.UpdateLayout();

                var flyoutText = container.GetSelfAndLogicalDescendants().OfType<EditableFlyoutText>().First();
                flyoutText.IsFlyoutOpen = true;
            }
        }, DispatcherPriority.Background);
        
    }
}
