/*
 * Models a device's audio unit: its current sampling rate, the rates it supports and whether it
 * can convert sampling rates on input and output. FromCommunicationDto builds an instance from a
 * DTO. Later DTOs update only the current rate through UpdateFromDto, and the list and flags keep
 * the values first read.
 */
using System.Collections.Generic;
using Communication.Dto.Controller;
using Model.SamplingRate;
using Model.Utils;

namespace Model.Controller
{
    public partial class AudioUnit : IAudioUnit
    {
        private readonly List<Freq> _supportedSamplingRates;
        private readonly bool _supportSRCInput;
        private readonly bool _supportSRCOutput;

        private Freq _currentSamplingRate;

        /// <summary>
        /// Each read builds a new placeholder whose current rate and single supported rate are both
        /// Freq.Empty, with no conversion support.
        /// </summary>
        public static AudioUnit Empty => new AudioUnit(Freq.Empty, [Freq.Empty], false, false);

        private AudioUnit(Freq currentSamplingRate, List<Freq> supportedSamplingRates, bool supportSRCInput, bool supportSRCOutput)
        {
            _currentSamplingRate = currentSamplingRate;
            _supportedSamplingRates = supportedSamplingRates;
            _supportSRCInput = supportSRCInput;
            _supportSRCOutput = supportSRCOutput;
        }

        public Freq CurrentSamplingRate => _currentSamplingRate;

        public List<Freq> SupportedSamplingRates => _supportedSamplingRates;

        public bool SupportsSamplingRateConvertionForOutput => _supportSRCOutput;

        public bool SupportsSamplingRateConvertionForInput => _supportSRCInput;

        /// <summary>
        /// Only the current sampling rate changes while the device is online.
        /// </summary>
        public bool UpdateFromDto(AudioUnitDto audioUnitDto, out PropertyChangedDetails<Freq> samplingRateChanges)
        {
            // The DTO's rate is wrapped in a Freq and passed to PropertyUtils.AssignIfDifferent
            // together with the property name. Its result and its change details are returned
            // unchanged.
            return PropertyUtils.AssignIfDifferent(ref _currentSamplingRate, new Freq(audioUnitDto.CurrentSamplingRate),
                nameof(CurrentSamplingRate), out samplingRateChanges!);
        }

        public static AudioUnit FromCommunicationDto(AudioUnitDto audioUnitDto)
        {
            // ConvertAll gives the unit its own list of Freq values built from the DTO's rates.
            return new AudioUnit(
                new Freq(audioUnitDto.CurrentSamplingRate),
                audioUnitDto.SupportedSamplingRates.ConvertAll(rate => new Freq(rate)),
                audioUnitDto.SupportsSRCForInput,
                audioUnitDto.SupportSRCForOutput
            );
        }
    }
}
