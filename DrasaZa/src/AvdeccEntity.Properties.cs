/*
 * Exposes the entity's stored state through its interfaces. Id, IsVirtual and DiscoveryTime are
 * read-only, while Name, IsMilanRegistered, DeviceSystemId, IsMilanCandidate and FirmwareVersion
 * can be set by callers, with no checks on the assigned value.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace DrasaZa
{
    public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
    {
        public ulong Id => _id;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public bool IsVirtual => _isVirtualEntity;

        /// <summary>
        /// Returns the backing collection itself, not a copy, so items a caller adds or removes
        /// change this entity's streams directly.
        /// </summary>
        public ICollection<IAvdeccStream> InputStreams => _inputStreams;

        public ICollection<IAvdeccStream> OutputStreams => _outputStreams;

        public ICollection<ushort> StreamConfigurations => _streamConfigurations;

        /// <summary>
        /// Like the stream collections, this hands out the live dictionary, so callers' edits
        /// change the entity.
        /// </summary>
        public Dictionary<ushort, IAvbInterface> AvbInterfaces => this._avbInterfaces;

        public Dictionary<ushort, IConfiguration> Configurations => this._configurations;

        public DateTime DiscoveryTime => _discoveryTime;

        /// <summary>
        /// The setter stores the value unchanged and updates no other field.
        /// </summary>
        public UnsolicitedRegisterState IsMilanRegistered
        {
            get => _unsolicitedRegisterState;
            set => _unsolicitedRegisterState = value;
        }

        public IDeviceSystemId DeviceSystemId
        {
            get => _deviceSystemId;
            set => _deviceSystemId = value;
        }
        public bool IsMilanCandidate
        {
            get => _isMilanCandidate;
            set => _isMilanCandidate = value;
        }
        public string FirmwareVersion
        {
            get => _firmwareVersion;
            set => _firmwareVersion = value;
        }
    }
}
