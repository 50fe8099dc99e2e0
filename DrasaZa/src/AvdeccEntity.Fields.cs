using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ControllerModels = global::la.avdecc.controller.model;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel;

namespace DrasaZa
{
    /// <summary>
    /// Class AvdeccEntity.
    /// </summary>
    /// <seealso cref="IAvdeccEntity" />
    public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
    {
        /// <summary>
        /// The entity identifier
        /// </summary>
        private readonly ulong _entityId;

        // for debugging - to see Name without digging into Descriptors.
        private string _entityName;

        /// <summary>
        /// Audio clusters reported by the device; the list reference never changes after
        /// construction, only its contents.
        /// </summary>
        private readonly List<AudioClusterStatic> _availableAudioClusters;
        private bool _sendAcquireOnUnsol;

        /// <summary>
        /// Clock domains of the entity; the collection reference is fixed, contents may change.
        /// </summary>
        private readonly ICollection<ClockDomain> _clockDomains;
        /// <summary>
        /// Only readable from outside through IsOutOfAdpDiscovery; nothing in this file sets it, so
        /// it stays false unless other members of the class change it.
        /// </summary>
        private bool _isOutOfAdpDiscovery;

        private readonly bool _isVirtual;


        /// <summary>
        /// The Entity firmware image array
        /// </summary>
        private readonly FirmwareUpgradeMemoryObject _metadataFirmwareUpgradeMemoryObject;

        /// <summary>
        /// Gets the default name of a stream.
        /// </summary>
        /// <param name="ce">The controlled entity.</param>
        /// <param name="descriptorNode">The descriptor node.</param>
        /// <returns>System.String.</returns>
        public static string GetDefaultNameOfStream(ControlledEntity ce, StreamNode descriptorNode)
        {
            // The default stream name is the descriptor's localized description resolved through
            // the controlled entity's string tables, so it follows whatever strings that entity
            // currently reports.
            return ce.getLocalizedString(descriptorNode.staticModel.localizedDescription).toString();
        }

        #region Control Changed Event

        /// <summary>
        /// Gets or sets a value indicating whether an acquire is sent on unsolicited notifications.
        /// </summary>
        public bool IsSendAcquireOnUnsol
        {
            // Plain flag with no side effects; setting it sends nothing by itself.
            get { return _sendAcquireOnUnsol; }

            set { _sendAcquireOnUnsol = value; }

        }

        /// <summary>
        /// Gets a value indicating whether the entity is out of ADP discovery.
        /// </summary>
        public bool IsOutOfAdpDiscovery
        {
            get { return _isOutOfAdpDiscovery; }
        }
        #endregion
    }
}
