/*
 * Holds the general sampling rate and exposes two change events with the same argument type. It
 * sets the rate on a chosen set of devices and, from given devices and a requested rate, resolves
 * a list of interrupted devices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.Controller;

namespace Model.SamplingRate
{
    public interface ISamplingRateService
    {
        public Freq GeneralSamplingRate { get; }

        public event EventHandler<GeneralSamplingRateChangedEventArgs> GeneralSamplingRateChanged;

        public event EventHandler<GeneralSamplingRateChangedEventArgs> WeakGeneralSamplingRateChanged;

        public List<IDevice> ResolveInterruptedDevices(IEnumerable<IDevice> devices, Freq requestedRate);

        public Task SetGeneralSamplingRate(Freq rate, IEnumerable<IDevice> devicesToChange);
    }
}
