/*
 * Holds one message-center log entry. The constructor fixes its id, time, type, level and set of
 * cleared message ids. The optional details (entity, stream indexes, connection, interface index,
 * text, countable flag, system, controller name, group and count) are set once through init
 * accessors in an object initializer. Each public property reads or init-writes one private field,
 * and the private static accessors read or write the same backing fields on a given instance.
 */
using Communication.Interfaces.MessageCenter;
using Model.Controller;
using Model.SystemId;
using System;
using System.Collections.Generic;

namespace Model.MessageCenter;

public partial class LogMessage
{
    /// <summary>
    /// Fields assigned in the constructor are readonly; the rest are written by init accessors or
    /// by the static setters below.
    /// </summary>
    private readonly Guid id;
    private readonly DateTimeOffset timestamp;
    private readonly NotificationType notificationType;
    private readonly NotificationLogLevel logLevel;
    /// <summary>
    /// Holds the caller's set itself rather than a copy, so later changes the caller makes to that
    /// set show through ClearedMessagesId.
    /// </summary>
    private readonly HashSet<Guid> guids;
    private EntityId? entityId;
    private List<uint> numbers;
    private StreamConnection? streamConnection;
    private uint? number;
    private string text;
    private bool flag;
    private DeviceSystem deviceSystem;
    private string firstDetail;
    private string secondDetail;
    private int? count;
    private bool secondFlag;
    private static nint[] pointerTable;

    public LogMessage(Guid messageId, DateTimeOffset timestamp, NotificationType type, NotificationLogLevel level,
        HashSet<Guid> clearedMessagesId)
    {
        id = messageId;
        this.timestamp = timestamp;
        notificationType = type;
        logLevel = level;
        guids = clearedMessagesId;
        // The list and the text start out non-null, so StreamIndexes and Text return usable values
        // even when an initializer leaves them out.
        numbers = new List<uint>();
        text = string.Empty;
    }

    public Guid MessageId => id;
    public DateTimeOffset Timestamp => timestamp;
    public NotificationType Type => notificationType;
    public NotificationLogLevel Level => logLevel;

    /// <summary>
    /// The ids of earlier messages that this message clears (a restore clears its errors).
    /// </summary>
    public HashSet<Guid> ClearedMessagesId => guids;
    /// <summary>
    /// EntityId, Connection and AvbInterfaceIndex stay null unless an initializer sets them.
    /// </summary>
    public EntityId? EntityId { get => entityId; init => entityId = value; }
    /// <summary>
    /// A null given in an initializer is replaced by a new empty list, which keeps the
    /// constructor's non-null rule.
    /// </summary>
    public List<uint> StreamIndexes { get => numbers; init => numbers = value ?? new List<uint>(); }
    public StreamConnection? Connection { get => streamConnection; init => streamConnection = value; }
    public uint? AvbInterfaceIndex { get => number; init => number = value; }
    /// <summary>
    /// Null becomes string.Empty, so Text is never null after initialization.
    /// </summary>
    public string Text { get => text; init => text = value ?? string.Empty; }

    /// <summary>
    /// Whether the message counts towards the unread messages.
    /// </summary>
    public bool Countable { get => flag; init => flag = value; }
    /// <summary>
    /// The null-forgiving operator lets a nullable value go into the non-nullable field, and a
    /// message built without SystemId keeps the field's default.
    /// </summary>
    public DeviceSystem? SystemId { get => deviceSystem; init => deviceSystem = value!; }
    /// <summary>
    /// ControllerName and ControllerGroup store null as given, unlike Text. The constructor never
    /// assigns them, so readers must check them for null.
    /// </summary>
    public string? ControllerName { get => firstDetail; init => firstDetail = value!; }
    public string? ControllerGroup { get => secondDetail; init => secondDetail = value!; }
    /// <summary>
    /// Null means no controller count was supplied.
    /// </summary>
    public int? ControllersCount { get => count; init => count = value; }
    
    /// <summary>
    /// Every accessor below follows the same shape: it ignores nextState and finallyState, always writes 0 to
    /// exitState, and reads or writes one field of the given instance.
    /// </summary>
    private static DateTimeOffset GetTimestamp(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		DateTimeOffset dateTimeOffset = logMessage.timestamp;
		exitState = 0;
		return dateTimeOffset;
	}
    
    /// <summary>
    /// Returns the same set instance, so a caller can add or remove ids in the message's cleared
    /// set through it.
    /// </summary>
    private static HashSet<Guid> GetGuids(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		HashSet<Guid> hashSet = logMessage.guids;
		exitState = 0;
		return hashSet;
	}
    
    private static List<uint> GetNumbers(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		List<uint> list = logMessage.numbers;
		exitState = 0;
		return list;
	}
    
    /// <summary>
    /// Stores the given list as is, with no null replacement, unlike the StreamIndexes init
    /// accessor; a null passed here makes StreamIndexes return null.
    /// </summary>
    private static void SetNumbers(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, List<uint> value)
	{
		logMessage.numbers = value;
		exitState = 0;
	}
    
    private static EntityId? GetEntityId(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		EntityId? entityId = logMessage.entityId;
		exitState = 0;
		return entityId;
	}
    
    /// <summary>
    /// These static setters can change a field after construction, which the init-only public
    /// properties cannot.
    /// </summary>
    private static void SetEntityId(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, EntityId? value)
	{
		logMessage.entityId = value;
		exitState = 0;
	}
    
    private static StreamConnection? GetStreamConnection(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		StreamConnection? streamConnection = logMessage.streamConnection;
		exitState = 0;
		return streamConnection;
	}
    
    private static void SetStreamConnection(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, StreamConnection? value)
	{
		logMessage.streamConnection = value;
		exitState = 0;
	}
    
    private static uint? GetNumber(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		uint? num = logMessage.number;
		exitState = 0;
		return num;
	}
    
    private static void SetNumber(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, uint? value)
	{
		logMessage.number = value;
		exitState = 0;
	}
    
    private static string GetText(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		string text = logMessage.text;
		exitState = 0;
		return text;
	}
    
    /// <summary>
    /// Stores null unchanged, bypassing the string.Empty substitution that the Text init accessor
    /// applies.
    /// </summary>
    private static void SetText(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, string value)
	{
		logMessage.text = value;
		exitState = 0;
	}
    
    private static bool GetFlag(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		bool flag = logMessage.flag;
		exitState = 0;
		return flag;
	}
    
    /// <summary>
    /// Changes whether the message counts toward the unread messages after the object has been
    /// built.
    /// </summary>
    private static void SetFlag(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, bool value)
	{
		logMessage.flag = value;
		exitState = 0;
	}
    
    private static DeviceSystem GetDeviceSystem(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		DeviceSystem deviceSystem = logMessage.deviceSystem;
		exitState = 0;
		return deviceSystem;
	}
    
    private static void SetDeviceSystem(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, DeviceSystem value)
	{
		logMessage.deviceSystem = value;
		exitState = 0;
	}
    
    private static string GetFirstDetail(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		string text = logMessage.firstDetail;
		exitState = 0;
		return text;
	}
    
    private static void SetFirstDetail(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, string value)
	{
		logMessage.firstDetail = value;
		exitState = 0;
	}
    
    private static string GetSecondDetail(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		string text = logMessage.secondDetail;
		exitState = 0;
		return text;
	}
    
    private static void SetSecondDetail(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, string value)
	{
		logMessage.secondDetail = value;
		exitState = 0;
	}
    
    private static int? GetCount(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		int? num = logMessage.count;
		exitState = 0;
		return num;
	}
    
    private static void SetCount(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, int? value)
	{
		logMessage.count = value;
		exitState = 0;
	}
    
    /// <summary>
    /// Type, id, timestamp, cleared ids and level have getters only, matching their readonly
    /// fields, which cannot be assigned outside the constructor.
    /// </summary>
    private static NotificationType GetNotificationType(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		NotificationType notificationType = logMessage.notificationType;
		exitState = 0;
		return notificationType;
	}
    
    /// <summary>
    /// secondFlag is reached only through this getter and setter; no public property exposes it.
    /// </summary>
    private static bool GetSecondFlag(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		bool flag = logMessage.secondFlag;
		exitState = 0;
		return flag;
	}
    
    private static void SetSecondFlag(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage, bool value)
	{
		logMessage.secondFlag = value;
		exitState = 0;
	}
    
    private static Guid GetId(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		Guid guid = logMessage.id;
		exitState = 0;
		return guid;
	}
    
    private static NotificationLogLevel GetLogLevel(ref int nextState, ref int exitState, ref int finallyState, LogMessage logMessage)
	{
		NotificationLogLevel notificationLogLevel = logMessage.logLevel;
		exitState = 0;
		return notificationLogLevel;
	}
}
