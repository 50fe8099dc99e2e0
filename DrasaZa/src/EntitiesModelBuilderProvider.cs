/*
 * Tracks the AVDECC entities that a controller reports online, keeping their entity IDs, names and
 * the MAC addresses of their AVB interfaces, and hands out new entity IDs and MAC addresses that
 * avoid those already seen. The observer callbacks fill and prune the shared sets, and the
 * generators read them. Only the generators lock; the callbacks and accessors do not.
 */
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity.model;
using NLog;
using Sentry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DrasaZa
{
    public class EntitiesModelBuilderProvider : ControllerObserver
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Entity IDs seen online; GenerateNewEntityId skips any ID in this set.
        /// </summary>
        private readonly HashSet<ulong> _entitiesId = new HashSet<ulong>();
        /// <summary>
        /// MAC addresses of the AVB interfaces of online entities, compared through
        /// MacAddressComparer; GetMacAddress rejects candidates found here.
        /// </summary>
        private readonly HashSet<MacAddress> _macAddresses = new HashSet<MacAddress>(new MacAddressComparer());

        /// <summary>
        /// Entity name by entity ID; ContainsName searches the values, not the keys.
        /// </summary>
        private readonly ConcurrentDictionary<UInt64, string> _names = new ConcurrentDictionary<UInt64, string>();
        /// <summary>
        /// Next candidate ID; it moves past every ID that is handed out.
        /// </summary>
        private UInt64 _entityId = 0xe001020304050607; // Locally administered Entity ID
        /// <summary>
        /// Last generated MAC address; bytes 0 to 2 stay fixed and only bytes 3 to 5 count up.
        /// </summary>
        private readonly byte[] _macAddress = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x02 };

        #region ControllerObserver overrides

        public override void onEntityOnline(Controller controller, ControlledEntity entity)
        {
            var model = entity.getEntityNode().dynamicModel;
            var entityId = GetEntityId(entity);           

            // Add returns false for an ID already known, so a repeated online event keeps the
            // stored name; renames arrive through onEntityNameChanged instead.
            if (_entitiesId.Add(entityId))
            {
                _names.TryAdd(entityId, model.entityName.toString());
            }

            // add new AVBInterfaces 
            foreach (var (_, avbIntModel) in entity.getCurrentConfigurationNode().avbInterfaces)
            {
                _macAddresses.Add(new MacAddress(avbIntModel.dynamicModel.macAddress));
            }
        }

        public override void onEntityOffline(Controller controller, ControlledEntity entity)
        {
            var entityId = GetEntityId(entity);
            ForgetEntity(entityId, null);

            // remove the AVBInterfaces
            foreach (var (_, avbIntModel) in entity.getCurrentConfigurationNode().avbInterfaces)
            {
                _macAddresses.Remove(avbIntModel.dynamicModel.macAddress);
            }
        }

        public override void onEntityNameChanged(Controller controller, ControlledEntity entity, AvdeccFixedString name)
        {
            // Stores the name whether or not the ID is already present, replacing any earlier
            // value.
            _names.AddOrUpdate(GetEntityId(entity), (entityId) => name.toString(), (entityId, oldValue) => name.toString());            
        }
        #endregion           

        #region Helpers

        public UInt64 GetEntityId(ControlledEntity entity)
        {
            // A null entity maps to ID 0.
            if (entity == null)
                return 0;

            return entity.getEntityNode().dynamicModel.entityId;
        }

        public HashSet<UInt64> GetEntitiesId()
        {
            // Returns the live set that the callbacks keep changing.
            return _entitiesId;
        }

        public ConcurrentDictionary<ulong, string> GetNames()
        {
            return _names;
        }

        public void Clear()
        {
            _entitiesId.Clear();
            _macAddresses.Clear();
            _names.Clear();
        }

        public void ForgetEntity(UInt64 entityId, string? name)
        {            
            _entitiesId.Remove(entityId);
            _names.TryRemove(entityId, out name);
        }

        public bool ContainsName(string name)
        {
            return _names.Values.Contains(name);
        }

        #endregion

        #region EID/MAC address helpers
        /// <summary>
        /// The gPTP grandmaster of the virtual network seen on an AVB interface: one per
        /// interface index, the same for every virtual entity.
        /// </summary>
        public UInt64 GetGrandmaster(ushort avbInterfaceIndex)
        {
            // Interface index 1 gives 0x020000FFFE000002.
            return 0x020000FFFE000001UL + avbInterfaceIndex;
        }

        public static UInt64 MakeEntityId(ushort index)
        {
            // Index 5 gives 0x001BC5FFFE0AC005.
            return 0x001BC5FFFE0AC000UL + index;
        }

        public UInt64 GenerateNewEntityId()
        {
            // Protect against multithreaded accesses
            lock (this)
            {
                // Loop until we find an available Entity ID
                while (_entitiesId.Contains(_entityId))
                {
                    // If 0xe001020304050607 is taken and ...08 is free, the loop stops at ...08,
                    // that ID is returned and the counter is left at ...09.
                    _entityId++;
                }

                return _entityId++;
            }
        }

        public byte[] GenerateNewMacAddress()
        {
            // Protect against multithreaded accesses
            lock (this)
            {
                // Increment the last 3 bytes of the virtual entity mac address, carrying into the more significant byte
                for (int i = 5; i >= 3; i--)
                {
                    // A byte that wraps to 0 carries into the next byte: bytes 3 to 5 of 00 00 FF
                    // become 00 01 00. If all three wrap, they all become 0.
                    if (++_macAddress[i] != 0)
                        break;
                }

                // Returns a copy, so callers cannot alter the counter.
                return new byte[] { _macAddress[0], _macAddress[1], _macAddress[2], _macAddress[3], _macAddress[4], _macAddress[5] };
            }
        }
        #endregion Helpers

        #region MacAdresses utilities 
        public byte[] GetMacAddress()
        {
            byte[] macAddress;

            // Loop until we find a mac address that is not already in use
            do
            {
                // Each rejected candidate still advances the counter, so the loop keeps trying new
                // addresses.
                macAddress = GenerateNewMacAddress();

            } while (_macAddresses.Any((mac) => mac.ToArray().SequenceEqual(macAddress)));

            return macAddress;
        }
        #endregion MacAdresses utilities   
    }
}
