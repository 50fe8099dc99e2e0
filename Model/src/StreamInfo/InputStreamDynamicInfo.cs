/*
 * Immutable record pairing an input stream's accumulated MSRP latency and over-latency flag.
 */
namespace Model.StreamInfo;

public record InputStreamDynamicInfo(MsrpLatency MsrpAccumulatedLatency, bool HasMrspOverLatency);
