/*
 * Keeps the Listeners collection and the enlightened listener and talker selections in step with
 * device-list change events, matching devices by EntityId. Departed listeners are unwrapped and
 * disposed, and departed devices are deselected; arriving listeners are wrapped in
 * ObservableCBRListener.
 */
using Communication;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting
{
    partial class ChannelBasedRoutingMainTabViewModel
    {
        void RemoveDepartedDevices(object? sender, RedundantConnectionsDeviceListChangedEventArgs e)
        {
            foreach (var removedListener in e.RemovedListeners)
            {
                // A listener listed as both removed and added is kept rather than torn down.
                if (e.AddedListeners.Contains(removedListener))
                    continue;

                var observableCBRListener = Listeners.FirstOrDefault(r => r.Device.EntityId == removedListener.EntityId);

                if (observableCBRListener == null)
                    continue;

                Listeners.Remove(observableCBRListener);
                // The wrapper was created by this view model, so it is disposed once it leaves
                // Listeners.
                observableCBRListener.Dispose();

                if (EnlightenedListener?.Equals(removedListener) == true)
                    EnlightenedListener = null;
            }

            foreach (var removedTalker in e.RemovedTalkers)
            {
                if (e.AddedTalkers.Contains(removedTalker))
                    continue;

                // Only the selection is cleared for talkers, since there is no talker wrapper
                // collection to update.
                EnlightenedTalker = EnlightenedTalker?.EntityId == removedTalker.EntityId
                    ? null
                    : EnlightenedTalker;
            }
        }

        void AddArrivedListeners(RedundantConnectionsDeviceListChangedEventArgs e)
        {
            foreach (var addedListener in e.AddedListeners)
            {
                // Skipping known EntityIds avoids a second wrapper, for example for a listener
                // kept by RemoveDepartedDevices because it was in both lists.
                if (Listeners.Any(r => r.Device.EntityId == addedListener.EntityId))
                    continue;

                Listeners.Add(new ObservableCBRListener(addedListener, _connectionsStatusVMFactory));
            }
        }
    }
}
