/*
 * Converts the gRPC map of audio units into an immutable dictionary of AudioUnitDto values keyed
 * by ushort.
 */
using Communication.Interfaces;
using System.Collections.Immutable;
using System.Linq;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Google.Protobuf.Collections;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter : GrpcBaseAdapter<ElleLio.GRPC.EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>, IControllerAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Each uint key is cast to ushort; if two keys end up as the same ushort, ToDictionary throws.
    /// The supported sampling rates are copied into a new list.
    /// </summary>
    internal static ImmutableDictionary<ushort, AudioUnitDto> ToAudioUnitDtos(MapField<uint, ElleLio.GRPC.AudioUnit> audioUnits) => 
        audioUnits.ToDictionary(e => (ushort)e.Key, val => new AudioUnitDto(val.Value.CurrentSamplingRate, val.Value.SupportedSamplingRates.ToList(), val.Value.SupportsSamplingRateConverterForInput, val.Value.SupportsSamplingRateConverterForOutput)).ToImmutableDictionary();
}
