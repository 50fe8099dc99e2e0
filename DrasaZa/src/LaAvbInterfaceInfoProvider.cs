/*
 * Listens to an AVDECC controller and turns its gPTP and AVB interface counter callbacks into two
 * events, but only for entities that IsMilanTalkerOrListener accepts. When an entity comes online,
 * the current dynamic model of each AVB interface is fed through the same two callbacks. This
 * gives subscribers initial values before any change notification arrives. The class keeps no
 * state besides the event subscriptions.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;
using System;

namespace DrasaZa
{
    internal class LaAvbInterfaceInfoProvider : ControllerObserver, IAvbInterfaceInfoProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public event EventHandler<AvbInterfaceGrandmasterStatus>? AvbInterfaceGrandmasterChananged;

        public event EventHandler<AvbInterfaceInfoStatus>? AvbInterfaceInfoChananged;

        /// <summary>
        /// Replays the current grandmaster, domain and counters of every AVB interface in the
        /// current configuration through the change handlers below.
        /// </summary>
        override public void onEntityOnline(Controller controller, la.avdecc.controller.ControlledEntity entity)
        {
            if (!IsMilanTalkerOrListener(entity))
            {
                return;
            }

            foreach (var avbInterface in entity.getCurrentConfigurationNode().avbInterfaces)
            {
                var dynamicModel = avbInterface.Value.dynamicModel;
                onGptpChanged(controller, entity, avbInterface.Key, dynamicModel.gptpGrandmasterID, dynamicModel.gptpDomainNumber);
                onAvbInterfaceCountersChanged(controller, entity, avbInterface.Key, dynamicModel.counters);
            }
        }

        override public void onGptpChanged(Controller controller, la.avdecc.controller.ControlledEntity entity, ushort avbInterfaceIndex, UniqueIdentifier grandmasterId, byte domainNumber)
        {
            _logger.Debug($"onGptpChanged 0x{entity.getEntity().entityID.ToString("X16")} {avbInterfaceIndex}");
            if (!IsMilanTalkerOrListener(entity))
            {
                return;
            }

            // Copying the event to a local first means an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = AvbInterfaceGrandmasterChananged;
            if (handler == null)
            {
                return;
            }

            handler(this, new AvbInterfaceGrandmasterStatus(GetEntityId(entity), avbInterfaceIndex, grandmasterId, domainNumber));
        }

        override public void onAvbInterfaceCountersChanged(Controller controller, la.avdecc.controller.ControlledEntity entity, ushort avbInterfaceIndex, la.avdecc.entity.model.AvbInterfaceCounters counters)
        {
            if (IsMilanTalkerOrListener(entity) && counters != null)
            {
                // Stays true when either counter is missing.
                bool isLinkUp = true;
                if (counters.TryGetValue(AvbInterfaceCounterValidFlag.LinkUp, out uint linkUp) && counters.TryGetValue(AvbInterfaceCounterValidFlag.LinkDown, out uint linkDown))
                {
                    // The link is taken as up only when LinkUp exceeds LinkDown, so 3 and 2 gives
                    // up, while 2 and 2 gives down.
                    isLinkUp = linkUp > linkDown;
                }

                var handler = AvbInterfaceInfoChananged;
                if (handler == null)
                {
                    return;
                }
                handler(this, new AvbInterfaceInfoStatus(GetEntityId(entity), avbInterfaceIndex, isLinkUp));
            }
        }
    }
}
