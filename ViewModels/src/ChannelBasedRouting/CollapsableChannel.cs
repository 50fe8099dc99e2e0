using ViewModels.RawView.Canvases;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting
{
    /// <summary>
    /// There's a logic rule where source/destination clusters have to match. This allows the user to bypass that by say, hooking a Matrix
    /// up to a channel, or several channels.
    /// </summary>
    public abstract partial class CollapsableChannel : CollapsableItem
    {
        /// <summary>
        /// Constraint on CollapsibleChannel is that the child items must be MultideviceCluster types.
        /// This property avoids having to do the cast in subclasses with the extra LINQ.
        /// </summary>
        private readonly IReadOnlyList<MultideviceCluster> _typedChildItems;

        /// <summary>
        /// List of available routes that are possible, from which the user can select.
        /// </summary>
        [ObservableProperty]
        private List<ChannelConnection> _connectionsToNotSelected; //Compatible connection Labels

        /// <summary>
        /// Subclasses read the children through this list typed as MultideviceCluster.
        /// </summary>
        protected IReadOnlyList<MultideviceCluster> TypedChildItems => _typedChildItems;

        /// <summary>
        /// Label Text String to set the display text of the Button.
        /// </summary>
        public override string Label => CustomLabel ?? RangeLabel;

        /// <summary>
        /// While this stays null, Label falls back to RangeLabel.
        /// </summary>
        private string _customLabel;

        /// <summary>
        /// The setter raises no property-change notification, so a bound Label does not refresh
        /// when this is set.
        /// </summary>
        public string CustomLabel
        {
            get => _customLabel;
            set => _customLabel = value;
        }
    }
}
