/*
 * Immutable record pairing a stream's minimum valid presentation time with its streaming flag.
 */
using Model.StreamInfo;

namespace ViewModels.Services;

public record StreamPresentationTimeState(PresentationTime MinValidPresentationTime, bool IsStreaming = false);
