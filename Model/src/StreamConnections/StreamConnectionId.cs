/*
 * Identifies a stream connection by value as the pair of its listener-side and talker-side stream
 * ids, so instances with equal parts compare and hash equal and can serve as dictionary keys. The
 * public members compare, hash, test for an entity, print and convert to a transfer object. The
 * private static helpers each do one step of this logic on an id passed by reference. Some return
 * a value and set exitState, others only choose a following step by writing a number into
 * nextState.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Model.Controller;
using Communication.Dto.StreamConnection;
namespace Model.StreamConnections;
public readonly partial struct StreamConnectionId : IEquatable<StreamConnectionId> {
    private readonly ListenerStreamId listener;
    private readonly TalkerStreamId talker;

    public StreamConnectionId(ListenerStreamId listener, TalkerStreamId talker) {
        this.listener = listener;
        this.talker = talker;
    }

    public ListenerStreamId Listener => listener;
    public TalkerStreamId Talker => talker;

    /// <summary>
    /// The listener parts are compared first and the talker parts only when they match. The default
    /// comparers use the part types' IEquatable implementations where those exist.
    /// </summary>
    public bool Equals(StreamConnectionId other) =>
        EqualityComparer<ListenerStreamId>.Default.Equals(listener, other.listener)
        && EqualityComparer<TalkerStreamId>.Default.Equals(talker, other.talker);

    /// <summary>
    /// A null, or a boxed value of any other type, gives false instead of throwing.
    /// </summary>
    public override bool Equals(object? obj) => obj is StreamConnectionId other && Equals(other);

    /// <summary>
    /// Only the listener hash is multiplied, so swapping the listener and talker parts generally
    /// changes the result; for example, listener hash 1 and talker hash 2 give -1521134293. The
    /// product can overflow, which wraps in C#'s default unchecked context.
    /// </summary>
    public override int GetHashCode() =>
        EqualityComparer<ListenerStreamId>.Default.GetHashCode(listener) * -1521134295 + EqualityComparer<TalkerStreamId>.Default.GetHashCode(talker);

    public static bool operator ==(StreamConnectionId left, StreamConnectionId right) => left.Equals(right);

    public static bool operator !=(StreamConnectionId left, StreamConnectionId right) => !(left == right);

    /// <summary>
    /// True when the talker or the listener end is on the given entity.
    /// </summary>
    public bool ContainsDevice(EntityId entityId) => talker.EntityId == entityId || listener.EntityId == entityId;

    /// <summary>
    /// Stream indexes are narrowed to ushort for the transfer object.
    /// </summary>
    public StreamConnectionIdDto ToDto() => new StreamConnectionIdDto(listener.EntityId.Value, (ushort)listener.StreamIndex,
        talker.EntityId.Value, (ushort)talker.StreamIndex);

    /// <summary>
    /// Doubled braces in the interpolated string print literal braces, giving text such as
    /// StreamConnectionId { Listener = ..., Talker = ... } with each part's own ToString.
    /// </summary>
    public override string ToString() => $"StreamConnectionId {{ Listener = {listener}, Talker = {talker} }}";
    /// <summary>
    /// Returns false without looking at obj; CheckObjectType is the step that tests whether obj is
    /// a StreamConnectionId.
    /// </summary>
    private static bool EqualsObjectMismatch(ref int nextState, ref int exitState, ref int finallyState, object obj, ref StreamConnectionId id) {
        bool result = false;
        exitState = 0;
        return result;
    }
    private static void DeconstructParts(ref int nextState, ref int exitState, ref int finallyState, ref ListenerStreamId listenerId, ref StreamConnectionId id, ref TalkerStreamId talkerId) {
        listenerId = id.Listener;
        talkerId = id.Talker;
        exitState = 0;
    }
    private static bool TalkersEqual(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, StreamConnectionId other) {
        bool result = EqualityComparer<TalkerStreamId>.Default.Equals(id.talker, other.talker);
        exitState = 0;
        return result;
    }
    private static ListenerStreamId GetListener(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id) {
        ListenerStreamId value = id.listener;
        exitState = 0;
        return value;
    }
    /// <summary>
    /// Builds the same transfer object as the public ToDto but leaves its intermediate values in
    /// the ref parameters. On return, listenerId and talkerId hold the id's parts and entityId
    /// holds the talker's entity, because the talker is read last. In an unchecked context, the
    /// ushort casts keep only the low 16 bits of a wider index.
    /// </summary>
    private static StreamConnectionIdDto ToDto(ref int nextState, ref int exitState, ref int finallyState, ref ListenerStreamId listenerId, ref EntityId entityId, ref TalkerStreamId talkerId, ref StreamConnectionId id) {
        ListenerStreamId listenerValue = id.Listener;
        listenerId = listenerValue;
        EntityId entityValue = listenerId.EntityId;
        entityId = entityValue;
        ulong listenerEntityId = entityId.Value;
        listenerValue = id.Listener;
        listenerId = listenerValue;
        ushort listenerStreamIndex = (ushort)listenerId.StreamIndex;
        TalkerStreamId talkerValue = id.Talker;
        talkerId = talkerValue;
        entityValue = talkerId.EntityId;
        entityId = entityValue;
        ulong talkerEntityId = entityId.Value;
        talkerValue = id.Talker;
        talkerId = talkerValue;
        StreamConnectionIdDto dto = new StreamConnectionIdDto(listenerEntityId, listenerStreamIndex, talkerEntityId, (ushort)talkerId.StreamIndex);
        exitState = 0;
        return dto;
    }
    /// <summary>
    /// Appends a closing brace and returns the builder's whole text. CloseTextWithSpace differs
    /// only by adding a space first, so a builder holding "X {" ends as "X {}" here and as "X { }"
    /// there.
    /// </summary>
    private static string CloseText(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object state, ref StreamConnectionId id) {
        builder.Append('}');
        string text = builder.ToString();
        exitState = 0;
        return text;
    }
    /// <summary>
    /// Unsafe.AsRef makes the readonly field reference writable, so the assignment changes the
    /// caller's struct that id refers to, even though the struct is declared readonly. SetListener
    /// and Construct write the same way.
    /// </summary>
    private static void SetTalker(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, TalkerStreamId talkerId) {
        Unsafe.AsRef(in id.talker) = talkerId;
        exitState = 0;
    }
    /// <summary>
    /// The unboxing cast throws unless obj is a boxed StreamConnectionId, which is the case
    /// CheckObjectType tests for.
    /// </summary>
    private static bool EqualsObject(ref int nextState, ref int exitState, ref int finallyState, object obj, ref StreamConnectionId id) {
        bool result = id.Equals((StreamConnectionId)obj);
        exitState = 0;
        return result;
    }
    private static string CloseTextWithSpace(ref int nextState, ref int exitState, ref int finallyState, ref StringBuilder builder, ref object state, ref StreamConnectionId id) {
        builder.Append(' ');
        builder.Append('}');
        string text = builder.ToString();
        exitState = 0;
        return text;
    }
    /// <summary>
    /// Tests only the listener side against entityId and leaves the listener part in listenerId;
    /// CheckTalkerEntity covers the talker side.
    /// </summary>
    private static bool ListenerHasEntity(ref int nextState, ref int exitState, ref int finallyState, ref TalkerStreamId talkerId, ref ListenerStreamId listenerId, ref StreamConnectionId id, EntityId entityId) {
        ListenerStreamId listenerValue = id.Listener;
        listenerId = listenerValue;
        bool result = listenerId.EntityId == entityId;
        exitState = 0;
        return result;
    }
    private static bool EqualsOperator(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId left, StreamConnectionId right) {
        bool result = left.Equals(right);
        exitState = 0;
        return result;
    }
    private static TalkerStreamId GetTalker(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id) {
        TalkerStreamId value = id.talker;
        exitState = 0;
        return value;
    }
    private static bool NotEqualsOperator(ref int nextState, ref int exitState, ref int finallyState, StreamConnectionId left, StreamConnectionId right) {
        bool result = !(left == right);
        exitState = 0;
        return result;
    }
    /// <summary>
    /// Rebuilds an id from a StreamConnectionDto by wrapping each raw entity value in an EntityId
    /// and pairing it with the stream index on the same side.
    /// </summary>
    private static StreamConnectionId FromDto(ref int nextState, ref int exitState, ref int finallyState, StreamConnectionDto dto) {
        StreamConnectionId id = new StreamConnectionId(new ListenerStreamId(new EntityId(dto.listenerEntityId), dto.listenerStreamIndex), new TalkerStreamId(new EntityId(dto.talkerEntityId), dto.talkerStreamIndex));
        exitState = 0;
        return id;
    }
    /// <summary>
    /// Returns true without inspecting its arguments.
    /// </summary>
    private static bool InvolvesEntityMatch(ref int nextState, ref int exitState, ref int finallyState, ref TalkerStreamId talkerId, ref ListenerStreamId listenerId, ref StreamConnectionId id, EntityId entityId) {
        bool result = true;
        exitState = 0;
        return result;
    }
    private static bool CheckObjectType(ref int nextState, ref int exitState, ref int finallyState, object obj, ref StreamConnectionId id) {
        // Chooses the next step instead of returning a value: 18 when obj is a StreamConnectionId,
        // and 19 otherwise, including when obj is null.
        nextState = (obj is StreamConnectionId ? 0 : 1) * 1 + 18;
        return default;
    }
    /// <summary>
    /// Assigns both parts through Unsafe.AsRef like the setters, but sets exitState to 2 instead of
    /// 0.
    /// </summary>
    private static void Construct(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, ListenerStreamId listenerId, TalkerStreamId talkerId) {
        Unsafe.AsRef(in id.listener) = listenerId;
        Unsafe.AsRef(in id.talker) = talkerId;
        exitState = 2;
    }
    private static void SetListener(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, ListenerStreamId listenerId) {
        Unsafe.AsRef(in id.listener) = listenerId;
        exitState = 0;
    }
    private static bool EqualsMismatch(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, StreamConnectionId other) {
        bool result = false;
        exitState = 0;
        return result;
    }
    /// <summary>
    /// Stores the talker part in talkerId, then writes 7 to nextState when its entity equals
    /// entityId and 6 when it does not.
    /// </summary>
    private static bool CheckTalkerEntity(ref int nextState, ref int exitState, ref int finallyState, ref TalkerStreamId talkerId, ref ListenerStreamId listenerId, ref StreamConnectionId id, EntityId entityId) {
        TalkerStreamId talkerValue = id.Talker;
        talkerId = talkerValue;
        nextState = (talkerId.EntityId == entityId ? 1 : 0) * 1 + 6;
        return default;
    }
    /// <summary>
    /// Uses the same formula as GetHashCode, so both give the same hash for the same id.
    /// </summary>
    private static int ComputeHashCode(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id) {
        int hash = EqualityComparer<ListenerStreamId>.Default.GetHashCode(id.listener) * -1521134295 + EqualityComparer<TalkerStreamId>.Default.GetHashCode(id.talker);
        exitState = 0;
        return hash;
    }
    /// <summary>
    /// Writes 21 to nextState when the listener parts are equal and 22 when they differ. A
    /// difference already settles that the ids are unequal.
    /// </summary>
    private static bool CheckListeners(ref int nextState, ref int exitState, ref int finallyState, ref StreamConnectionId id, StreamConnectionId other) {
        nextState = (EqualityComparer<ListenerStreamId>.Default.Equals(id.listener, other.listener) ? 0 : 1) * 1 + 21;
        return default;
    }
}
