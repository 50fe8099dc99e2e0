using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace DrasaZa
{
    public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
    {
        /// <summary>
        /// Id, IsVirtual and DiscoveryTime have no setter, so only code inside this class can
        /// change them.
        /// </summary>
        public ulong Id => jz;

        public string Name
        {
            get => kd;
            set => kd = value;
        }

        public bool IsVirtual => ki;

        /// <summary>
        /// These collection properties return the backing fields themselves, so anything a caller
        /// adds or removes changes this entity's own state.
        /// </summary>
        public ICollection<IAvdeccStream> InputStreams => ko;

        public ICollection<IAvdeccStream> OutputStreams => kp;

        public ICollection<ushort> StreamConfigurations => kt;

        public Dictionary<ushort, IAvbInterface> AvbInterfaces => this.ku;

        public Dictionary<ushort, IConfiguration> Configurations => this.kv;

        public DateTime DiscoveryTime => lb;

        /// <summary>
        /// Settable from outside, so the registration state can change after discovery.
        /// </summary>
        public UnsolicitedRegisterState IsMilanRegistered
        {
            get => lc;
            set => lc = value;
        }

        public IDeviceSystemId DeviceSystemId
        {
            get => le;
            set => le = value;
        }
        public bool IsMilanCandidate
        {
            get => li;
            set => li = value;
        }
        public string FirmwareVersion
        {
            get => ke;
            set => ke = value;
        }
    }
}
