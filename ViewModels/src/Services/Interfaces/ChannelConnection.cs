/*
 * Record grouping one listener cluster, one talker cluster, their connection data and a stream
 * channel number.
 */
using Model;
using ViewModels.CommonObservables;

namespace ViewModels.Services.Interfaces;

public record ChannelConnection(
    ObservableInputCluster ListenerCluster,
    ObservableOutputCluster TalkerCluster,
    ConnectionData Connection,
    uint StreamChannel);
