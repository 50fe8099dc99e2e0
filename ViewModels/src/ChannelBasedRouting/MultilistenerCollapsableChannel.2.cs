/*
 * Represents a collapsable channel that exposes its connection-status view model through
 * ConnectionStatusVM and disposes it in Dispose; a private helper collects the
 * MultilistenerCluster items among ChildItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting;

public class MultilistenerCollapsableChannel : CollapsableChannel ,IDisposable{
    private readonly IConnectionsStatusViewModel _connectionsStatusViewModel;

    public override IConnectionsStatusViewModel ConnectionStatusVM => _connectionsStatusViewModel;
    
    public override void Dispose()
    {
        ConnectionStatusVM.Dispose();
    }

    private IReadOnlyList<MultilistenerCluster> getOnlyMultilistenersClusters()
    {
        List<MultilistenerCluster> result = new List<MultilistenerCluster>();
        // OfType drops other child types, so the list may be empty; it is a copy made at call
        // time.
        result.AddRange(ChildItems.OfType<MultilistenerCluster>());
        return new ReadOnlyList<MultilistenerCluster>(result);
    }
}
