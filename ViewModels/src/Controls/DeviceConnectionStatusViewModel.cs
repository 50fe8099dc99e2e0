/*
 * Shows whether a device's input streams have primary and secondary connections online and
 * connected. The constructor copies the device's streams, shows secondary indicators only if some
 * stream has a redundant index, subscribes to the connections service's change event and computes
 * the first state. Each relevant change event recomputes every flag and text from the service's
 * current connection list, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Controls
{
    public class DeviceConnectionStatusViewModel : ConnectionsStatusViewModelBase, IDisposable
    {
        /// <summary>
        /// Copied once by ToList in the constructor, so streams added to the device later are not
        /// tracked.
        /// </summary>
        private readonly List<ObservableInputStream> _streams;
        private readonly IRedundantConnectionsService _redundantConnectionsService;

        public DeviceConnectionStatusViewModel(ILocalizationService localization, ObservableDevice device, IRedundantConnectionsService redundantConnectionsService) : base(localization)
        {
            try
            {
                _streams = device.InputStreams.ToList();
                IsPrimaryVisible = true;
                // Fixed after construction: true only when at least one stream has a
                // RedundantIndex.
                IsSecondaryVisible = _streams.Any(x => x.RedundantIndex.HasValue);
                _redundantConnectionsService = redundantConnectionsService;

                // Removed in Dispose; while subscribed, the service holds a reference to this
                // instance.
                _redundantConnectionsService.ConnectionsChanged += ConnectionsChanged;
                InvalidateState();
            }
            catch (Exception)
            {
                InvalidateState();
            }
        }

        public override void Dispose()
        {
            try
            {
                _redundantConnectionsService.ConnectionsChanged -= ConnectionsChanged;
            }
            catch (Exception)
            {

            }
        }

        private void InvalidateState()
        {
            // Only connections whose listener stream belongs to this device count.
            var connections = _redundantConnectionsService.Connections.Where(x => _streams.Contains(x.ListenerStream)).ToList();
            // No matching connections resets every flag to offline and clears the status texts.
            if (connections.Count == 0)
            {
                IsPrimaryOnline = false;
                IsPrimaryConnected = false;
                PrimaryTextStatus = string.Empty;
                if (IsSecondaryVisible)
                {
                    IsSecondaryOnline = false;
                    IsSecondaryConnected = false;
                    SecondaryTextStatus = string.Empty;
                }
                return;
            }

            // Always true here, because the empty case has already returned.
            IsPrimaryOnline = connections.Count > 0;
            // Every matching connection must report Connected; one Connected and one in another
            // state gives false.
            IsPrimaryConnected = connections.All(x => x.State.Primary == ConnectionState.Connected);

            PrimaryTextStatus = ResolvePrimaryStatusText(connections.Select(x => x.State));
            if (IsSecondaryVisible)
            {
                IsSecondaryOnline = connections.Any(x => x.State.Secondary != ConnectionState.Unavailable);
                // Secondaries reported Unavailable are skipped; if all are skipped, All over an
                // empty set yields true while IsSecondaryOnline is false.
                IsSecondaryConnected = connections.Where(x => x.State.Secondary != ConnectionState.Unavailable).All(x => x.State.Secondary == ConnectionState.Connected);

                SecondaryTextStatus = ResolveSecondaryStatusText(connections.Select(x => x.State));
            }
        }

        private void ConnectionsChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs e)
        {
            try
            {
                var connections = e.Added.Concat(e.Removed);

                var changedStreams = connections.Select(x => x.ListenerStream);

                // The added and removed items only decide whether to recompute; InvalidateState
                // re-reads the service rather than applying them.
                if (e.Cleared || _streams.Intersect(changedStreams).Any())
                {
                    InvalidateState();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
