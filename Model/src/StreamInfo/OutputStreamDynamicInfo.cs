/*
 * Immutable record holding an output stream's current presentation time.
 */
namespace Model.StreamInfo;

public record OutputStreamDynamicInfo(PresentationTime PresentationTime);
