/*
 * Turns a stream connection record from the communication layer into a domain value. The value
 * links one listener stream to one talker stream by entity id and stream index, with a connection
 * type and an optional error. FromDto is the entry point: it maps the DTO's connection type and an
 * optional event type onto domain enums. The error is left settable after construction.
 * IsConnected reads that error to decide whether the link counts as up.
 */
using Communication.Dto.StreamConnection;
using Model.Controller;
using Model.StreamConnections;

namespace Model;

/// <summary>
/// Record equality compares every instance field, including the mutable error. Two connections with
/// the same endpoints but different errors are therefore unequal. Compare Id values to match on
/// endpoints alone.
/// </summary>
public record StreamConnection
{
    private readonly EntityId listenerEntityId;
    private readonly ushort listenerStreamIndex;
    private readonly EntityId talkerEntityId;
    private readonly StreamConnectionType connectionType;
    private readonly ushort talkerStreamIndex;
    /// <summary>
    /// This is the only field not fixed at construction. Null means no error is known, and
    /// IsConnected treats that as connected.
    /// </summary>
    private StreamConnectionErrorType? error;

    /// <summary>
    /// The constructor takes no error, so a new instance starts with Error null until a caller or
    /// the FromDto initializer sets it.
    /// </summary>
    public StreamConnection(
        EntityId listenerEntityId, 
        ushort listenerStreamIndex, 
        EntityId talkerEntityId, 
        ushort talkerStreamIndex, 
        StreamConnectionType connectionType)
    {
        this.listenerEntityId = listenerEntityId;
        this.listenerStreamIndex = listenerStreamIndex;
        this.talkerEntityId = talkerEntityId;
        this.connectionType = connectionType;
        this.talkerStreamIndex = talkerStreamIndex;
    }

    public EntityId ListenerEntityId => listenerEntityId;

    public ushort ListenerStreamIndex => listenerStreamIndex;

    public EntityId TalkerEntityId => talkerEntityId;

    public ushort TalkerStreamIndex => talkerStreamIndex;

    public StreamConnectionType StreamType => connectionType;

    public StreamConnectionErrorType? Error
    {
        get => error;
        set => error = value;
    }

    /// <summary>
    /// A new StreamConnectionId is built on each read from the four endpoint values only. Type and
    /// error play no part, so it names the listener–talker pair whatever its state.
    /// </summary>
    public StreamConnectionId Id =>
        new StreamConnectionId(
            new ListenerStreamId(ListenerEntityId, ListenerStreamIndex),
            new TalkerStreamId(TalkerEntityId, TalkerStreamIndex));

    /// <summary>
    /// A format error still counts as connected, and every other non-null error counts as
    /// disconnected. For example, Error null gives true, FormatError gives true, and TalkerOffline
    /// gives false.
    /// </summary>
    public bool IsConnected
    {
        get
        {
            if (!Error.HasValue)
            {
                return true;
            }

            return Error == StreamConnectionErrorType.FormatError;
        }
    }

    /// <summary>
    /// A null eventType leaves Error null. A given event goes through MapConnectionError, where
    /// Connected and Disconnected also give null. The rest give a matching error, or Unknown for an
    /// event the switch does not list.
    /// </summary>
    public static StreamConnection FromDto(StreamConnectionDto dto, StreamConnectionEventType? eventType)
    {
        StreamConnectionErrorType? connectionError = eventType.HasValue
            ? MapConnectionError(eventType.Value)
            : null;
        // A DTO type other than Audio or CRF becomes Unknown instead of throwing, so an
        // unrecognised type never stops the conversion.
        var type = MapConnectionType(dto.connectionType);

        // Error is set in an object initializer, which runs after the constructor, because the
        // constructor has no error parameter.
        return new StreamConnection(
            new EntityId(dto.listenerEntityId),
            dto.listenerStreamIndex,
            new EntityId(dto.talkerEntityId),
            dto.talkerStreamIndex,
            type)
        {
            Error = connectionError
        };
    }

    /// <summary>
    /// Both the Audio and CRF cases are matched by name, and the discard arm catches any other DTO
    /// value, including undefined numeric values cast to the enum.
    /// </summary>
    private static StreamConnectionType MapConnectionType(StreamConnectionTypeDto type) => type switch
    {
        StreamConnectionTypeDto.Audio => StreamConnectionType.Audio,
        StreamConnectionTypeDto.CRF => StreamConnectionType.CRF,
        _ => StreamConnectionType.Unknown
    };

    /// <summary>
    /// This method is public, so event handlers can reuse it to update Error on an existing
    /// connection. Each listed event maps to the error of the same name, except Connected and
    /// Disconnected, which clear the error to null. Any unlisted value falls to Unknown, so a new
    /// event type added on the DTO side reads as an error, and IsConnected then gives false.
    /// </summary>
    public static StreamConnectionErrorType? MapConnectionError(StreamConnectionEventType eventType) => eventType switch
    {
        StreamConnectionEventType.Connected => null,
        StreamConnectionEventType.Disconnected => null,
        StreamConnectionEventType.TalkerOffline => StreamConnectionErrorType.TalkerOffline,
        StreamConnectionEventType.TalkerAvbInterfaceDown => StreamConnectionErrorType.TalkerAvbInterfaceDown,
        StreamConnectionEventType.ListenerAvbInterfaceDown => StreamConnectionErrorType.ListenerAvbInterfaceDown,
        StreamConnectionEventType.TalkerAndListenerAvbInterfaceDown => StreamConnectionErrorType.TalkerAndListenerAvbInterfaceDown,
        StreamConnectionEventType.AvbInterfaceDownError => StreamConnectionErrorType.AvbInterfaceDownError,
        StreamConnectionEventType.DifferentAvbInterfacesError => StreamConnectionErrorType.DifferentAvbInterfacesError,
        StreamConnectionEventType.DifferentGrandmastersError => StreamConnectionErrorType.DifferentGrandmastersError,
        StreamConnectionEventType.FormatError => StreamConnectionErrorType.FormatError,
        StreamConnectionEventType.AcmpError => StreamConnectionErrorType.AcmpError,
        StreamConnectionEventType.NoPacketArrivedToListener => StreamConnectionErrorType.NoPacketArrivedToListener,
        StreamConnectionEventType.PacketsStoppedArrivingToListener => StreamConnectionErrorType.PacketsStoppedArrivingToListener,
        StreamConnectionEventType.PresentationTimeOverMsrpLatencyError => StreamConnectionErrorType.PresentationTimeOverMsrpLatencyError,
        StreamConnectionEventType.MsrpErrorUnknown => StreamConnectionErrorType.MsrpErrorUnknown,
        StreamConnectionEventType.MsrpErrorInsufficientBandwidth => StreamConnectionErrorType.MsrpErrorInsufficientBandwidth,
        StreamConnectionEventType.MsrpErrorInsufficientResources => StreamConnectionErrorType.MsrpErrorInsufficientResources,
        StreamConnectionEventType.MsrpErrorInsufficientTrafficClassBandwidth => StreamConnectionErrorType.MsrpErrorInsufficientTrafficClassBandwidth,
        StreamConnectionEventType.MsrpErrorStreamIdInUse => StreamConnectionErrorType.MsrpErrorStreamIdInUse,
        StreamConnectionEventType.MsrpErrorStreamDestinationAddressInUse => StreamConnectionErrorType.MsrpErrorStreamDestinationAddressInUse,
        StreamConnectionEventType.MsrpErrormStreamPreemptedByHigherRank => StreamConnectionErrorType.MsrpErrormStreamPreemptedByHigherRank,
        StreamConnectionEventType.MsrpErrorLatencyHasChanged => StreamConnectionErrorType.MsrpErrorLatencyHasChanged,
        StreamConnectionEventType.MsrpErrorEgressPortNotAvbCapable => StreamConnectionErrorType.MsrpErrorEgressPortNotAvbCapable,
        StreamConnectionEventType.MsrpErrorUseDifferentDestinationAddress => StreamConnectionErrorType.MsrpErrorUseDifferentDestinationAddress,
        StreamConnectionEventType.MsrpErrorOutOfMsrpResources => StreamConnectionErrorType.MsrpErrorOutOfMsrpResources,
        StreamConnectionEventType.MsrpErrorOutOfMmrpResources => StreamConnectionErrorType.MsrpErrorOutOfMmrpResources,
        StreamConnectionEventType.MsrpErrorCannotStoreDestinationAddress => StreamConnectionErrorType.MsrpErrorCannotStoreDestinationAddress,
        StreamConnectionEventType.MsrpErrorPriorityIsNotAnSrClass => StreamConnectionErrorType.MsrpErrorPriorityIsNotAnSrClass,
        StreamConnectionEventType.MsrpErrorMaxFrameSizeTooLarge => StreamConnectionErrorType.MsrpErrorMaxFrameSizeTooLarge,
        StreamConnectionEventType.MsrpErrorMaxFanInPortsLimitReached => StreamConnectionErrorType.MsrpErrorMaxFanInPortsLimitReached,
        StreamConnectionEventType.MsrpErrorFirstValueChangedForStreamId => StreamConnectionErrorType.MsrpErrorFirstValueChangedForStreamId,
        StreamConnectionEventType.MsrpErrorVlanBlockedOnEgress => StreamConnectionErrorType.MsrpErrorVlanBlockedOnEgress,
        StreamConnectionEventType.MsrpErrorVlanTaggingDisabledOnEgress => StreamConnectionErrorType.MsrpErrorVlanTaggingDisabledOnEgress,
        StreamConnectionEventType.MsrpErrorSrClassPriorityMismatch => StreamConnectionErrorType.MsrpErrorSrClassPriorityMismatch,
        _ => StreamConnectionErrorType.Unknown
    };
}
