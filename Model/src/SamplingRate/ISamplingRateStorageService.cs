/*
 * Stores a cached sampling rate value that callers can read and replace.
 */
namespace Model.SamplingRate
{
    public interface ISamplingRateStorageService
    {
        Freq SamplingRateCachedValue { get; set; }
    }
}
