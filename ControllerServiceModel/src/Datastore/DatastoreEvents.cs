/*
 * Defines the payloads handed to datastore event handlers; each class copies its constructor
 * arguments into readonly fields and exposes them through getter-only properties, so the fields
 * can't be reassigned after construction. Entity-level payloads identify the device by a 64-bit
 * entity id, except the update payload, which carries the entity object itself.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
    /// <summary>
    /// Counters maps each counter type to its value, and the record keeps the dictionary reference
    /// it was given, so a handler that mutates it changes what every other handler sees.
    /// </summary>
    public readonly record struct EntityCountersChangedEventArgs(ulong EntityId, Dictionary<EntityCountersType, ulong> Counters);

    /// <summary>
    /// Raised when a device's state changes. PropertyName names what changed (empty: the whole
    /// entity).
    /// </summary>
    public class EntityUpdatedEventArgs : EventArgs
    {
        private readonly IAvdeccEntity entity;
        private readonly string propertyName;

        /// <summary>
        /// Both arguments are stored without null checks, so handlers must cope with whatever the
        /// raiser passes.
        /// </summary>
        public EntityUpdatedEventArgs(IAvdeccEntity entity, string propertyName)
        {
            this.entity = entity;
            this.propertyName = propertyName;
        }

        public IAvdeccEntity Entity => entity;

        public string PropertyName => propertyName;
    }

    public class EntityOfflineEventArgs : EventArgs
    {
        private readonly ulong entityId;
        private readonly bool willReboot;

        public EntityOfflineEventArgs(ulong entityId, bool willReboot)
        {
            this.entityId = entityId;
            this.willReboot = willReboot;
        }

        public ulong EntityId => entityId;

        public bool WillReboot => willReboot;
    }

    /// <summary>
    /// A remote controller was added or removed; ControllersCount is the number of controllers
    /// after the change.
    /// </summary>
    public class AvdeccControllerEventArgs : EventArgs
    {
        private readonly AvdeccController avdeccController;
        private readonly int controllersCount;

        /// <summary>
        /// controllersCount is supplied by the caller rather than derived from avdeccController.
        /// </summary>
        public AvdeccControllerEventArgs(AvdeccController avdeccController, int controllersCount)
        {
            this.avdeccController = avdeccController;
            this.controllersCount = controllersCount;
        }

        public AvdeccController Controller => avdeccController;

        public int ControllersCount => controllersCount;
    }
}
