/*
 * Keeps one general sampling rate, persists it through the storage service and pushes rate changes
 * to devices through the controller service. The rate starts from the stored value.
 * SetGeneralSamplingRate updates and saves it first, then sends the new rate to the given devices,
 * then notifies both strong and weak subscribers. The per-device path and
 * ResolveInterruptedDevices share one check that decides whether a device's audio unit or output
 * streams would actually change.
 */
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WeakEvent;

namespace Model.SamplingRate
{
    public class SamplingRateService : ISamplingRateService
    {
        private readonly ISamplingRateStorageService _samplingRateStorageService;
        private readonly IControllerService _controllerService;
        private readonly IStreamInfoService _streamInfoService;
        private readonly IStreamConnectionsService _streamConnectionsService;

        /// <summary>
        /// In-memory copy of the general rate, written back to storage each time it is set.
        /// </summary>
        private Freq _generalSamplingRate;

        public SamplingRateService(ISamplingRateStorageService samplingRateStorageService, IControllerService controllerService,
            IStreamInfoService streamInfoService, IStreamConnectionsService streamConnectionsService)
        {
            _samplingRateStorageService = samplingRateStorageService;
            _controllerService = controllerService;
            _streamInfoService = streamInfoService;
            _streamConnectionsService = streamConnectionsService;
            _weakGeneralSamplingRateChangedEventSource = new WeakEventSource<GeneralSamplingRateChangedEventArgs>();
            // The last rate chosen is read back from the settings.
            _generalSamplingRate = _samplingRateStorageService.SamplingRateCachedValue;
        }

        /// <summary>
        /// Handlers added here go to the WeakEvent source, which does not keep their targets alive,
        /// so subscribers need not unsubscribe to be collected.
        /// </summary>
        public event EventHandler<GeneralSamplingRateChangedEventArgs> WeakGeneralSamplingRateChanged
        {
            add { _weakGeneralSamplingRateChangedEventSource.Subscribe(value); }
            remove { _weakGeneralSamplingRateChangedEventSource.Unsubscribe(value); }
        }

        public event EventHandler<GeneralSamplingRateChangedEventArgs> GeneralSamplingRateChanged;
        private readonly WeakEventSource<GeneralSamplingRateChangedEventArgs> _weakGeneralSamplingRateChangedEventSource;

        public async Task SetGeneralSamplingRate(Freq rate, IEnumerable<IDevice> devicesToChange)
        {
            // The rate is saved before the controller call, so if that call throws, the new rate
            // stays stored but neither event is raised.
            _generalSamplingRate = rate;
            SaveGeneralSamplingRate();

            // Every given device is sent the rate, without the DoesDeviceRequireChange filter used
            // for a single device.
            await SendChangeRate(rate, devicesToChange.Select(device => device.EntityId));

            var eventArgs = new GeneralSamplingRateChangedEventArgs(rate);
            GeneralSamplingRateChanged?.Invoke(this, eventArgs);
            _weakGeneralSamplingRateChangedEventSource.Raise(this, eventArgs);
        }

        public async Task SetDeviceSamplingRate(IDevice device, Freq rate)
        {
            // Skips the controller call when neither the audio unit nor any output stream would
            // change.
            if (DoesDeviceRequireChange(device, rate))
            {
                await _controllerService.SetSamplingRate(rate, new List<EntityId> { device.EntityId });
            }
        }

        public Freq GeneralSamplingRate => _generalSamplingRate;

        private void SaveGeneralSamplingRate()
        {
            _samplingRateStorageService.SamplingRateCachedValue = _generalSamplingRate;
        }

        private Task SendChangeRate(Freq rate, IEnumerable<EntityId> devices)
        {
            return _controllerService.SetSamplingRate(rate, devices);
        }

        public List<IDevice> ResolveInterruptedDevices(IEnumerable<IDevice> devices, Freq requestedRate)
        {
            // A device is kept only if it has an audio connection as talker or listener and would
            // need a change.
            return devices.Where(device =>
                (_streamConnectionsService.GetAvailableConnectionsForTalker(device.EntityId, StreamConnectionType.Audio).Any() ||
                 _streamConnectionsService.GetAvailableConnectionsForListener(device.EntityId, StreamConnectionType.Audio).Any()) &&
                DoesDeviceRequireChange(device, requestedRate)).ToList();
        }

        private bool DoesDeviceRequireChange(IDevice device, Freq requestedRate)
        {
            // Only the first audio unit is checked.
            var isCurrentRateDifferent = device.AudioUnits[0].CurrentSamplingRate != requestedRate;
            // Example: current 48k, requested 96k, supported {48k, 96k} gives true; if 96k is not
            // supported, false.
            var doesAudioUnitRequireChange =
                device.AudioUnits[0].SupportedSamplingRates.Contains(requestedRate) && isCurrentRateDifferent;

            // A stream counts if its current output format rate differs and it supports an AAF
            // format at the requested rate.
            var hasOutputAudioStreamsRequiringChange = device.OutputAudioStreams.Any(stream =>
                _streamInfoService.GetOutputStreamFormat(device.EntityId, (ushort)stream.Index).Rate != requestedRate &&
                stream.SupportedFormats.Any(streamFormat => streamFormat.IsAAF && streamFormat.Rate == requestedRate));

            return doesAudioUnitRequireChange || hasOutputAudioStreamsRequiringChange;
        }
    }
}
