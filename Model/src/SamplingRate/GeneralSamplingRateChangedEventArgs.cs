using System;

namespace Model.SamplingRate
{
    /// <summary>
    ///     Class that encapsulates the fact that the sampling rate has changed.
    /// </summary>
    public class GeneralSamplingRateChangedEventArgs : EventArgs
    {
        private readonly Freq _freq;

        public GeneralSamplingRateChangedEventArgs(Freq frequency)
        {
            // Empty can be passed here, and handlers would then get a rate of 0 Hz.
            Frequency = frequency;
        }
        
        public Freq Frequency
        {
            get => _freq;
            private init => _freq = value;
        }
    }
}
