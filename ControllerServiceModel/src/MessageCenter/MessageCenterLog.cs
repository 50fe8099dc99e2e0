/*
 * Defines the base for message-center entries, plus layers that add an entity id, a stream index,
 * free text or a full listener–talker connection. Each entry gets a creation-time timestamp and a
 * fresh MessageId, and each concrete subclass must state IsRemembered. FindLogsToClear lets a new
 * entry pick earlier entries from a list, and their ids can be kept in ClearedMessageIds.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter
{
    public abstract class MessageCenterLog
    {
        readonly string _text;
        readonly List<string> _context;
        readonly DateTimeOffset _timestamp;
        public string Text => _text;
        public List<string> Context => _context;
        public DateTimeOffset Timestamp => _timestamp;

        protected MessageCenterLog()
        {
            _text = string.Empty;
            _context = new List<string>();
            // The timestamp comes from the local clock, with its offset, when the entry is
            // constructed, not when it is later shown.
            _timestamp = DateTimeOffset.Now;
        }

        /// <summary>
        /// Text is set after the parameterless constructor runs, so the context list and timestamp
        /// are still initialized.
        /// </summary>
        protected MessageCenterLog(string text)
            : this()
        {
            _text = text;
        }

        /// <summary>
        /// Identifies the entry, so a later entry can name it in ClearedMessageIds.
        /// </summary>
        public Guid MessageId { get; } = Guid.NewGuid();

        /// <summary>
        /// Ids of the remembered entries that this entry cleared.
        /// </summary>
        public List<Guid> ClearedMessageIds { get; } = new();

        public abstract bool IsRemembered { get; }
        /// <summary>
        /// By default an entry clears nothing; subclasses return the earlier entries in the given
        /// list that the new entry removes.
        /// </summary>
        public virtual IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list) => Array.Empty<MessageCenterLog>();
    }

    public abstract class MessageCenterLogWithText : MessageCenterLog
    {
        /// <summary>
        /// Keeps its own copy of the details besides the base Text; both are set from the same
        /// string.
        /// </summary>
        readonly string _text;
        public string Details => _text;

        protected MessageCenterLogWithText(string details)
            : base(details)
        {
            _text = details;
        }
    }

    public abstract class MessageCenterLogWithEntity : MessageCenterLog
    {
        readonly UInt64  _entityId;
        public UInt64 EntityId => _entityId;

        /// <summary>
        /// Entity entries use the parameterless base constructor, so their Text is always empty.
        /// </summary>
        protected MessageCenterLogWithEntity(UInt64 entityId)
        {
            _entityId = entityId;
        }
    }

    public abstract class MessageCenterLogWithStreamIndex : MessageCenterLogWithEntity
    {
        readonly UInt16 _streamIndex;
        public UInt16 StreamIndex => _streamIndex;

        protected MessageCenterLogWithStreamIndex(UInt64 entityId, UInt16 streamIndex)
            : base(entityId)
        {
            _streamIndex = streamIndex;
        }
}

    public abstract class MessageCenterLogWithConnection : MessageCenterLog
    {
        readonly UInt64 _talkerEntityId;
        readonly UInt16 _talkerStreamIndex;
        readonly UInt64 _listenerEntityId;
        readonly UInt16 _listenerStreamIndex;
        readonly UInt16 _AvbInterfaceIndex;
        public UInt64 TalkerEntityId => _talkerEntityId;
        public UInt16 TalkerStreamIndex => _talkerStreamIndex;
        public UInt64 ListenerEntityId => _listenerEntityId;
        public UInt16 ListenerStreamIndex => _listenerStreamIndex;
        public UInt16 AvbInterfaceIndex => _AvbInterfaceIndex;

        /// <summary>
        /// The listener endpoint comes first and the talker second, the reverse of the field order;
        /// callers must keep this argument order.
        /// </summary>
        protected MessageCenterLogWithConnection(UInt64 listenerEntityId, UInt16 listenerStreamIndex, UInt64 talkerEntityId, UInt16 talkerStreamIndex, UInt16 avbInterfaceIndex)
        {
            _listenerEntityId = listenerEntityId;
            _listenerStreamIndex = listenerStreamIndex;
            _talkerEntityId = talkerEntityId;
            _talkerStreamIndex = talkerStreamIndex;
            _AvbInterfaceIndex = avbInterfaceIndex;
        }

        /// <summary>
        /// The connection's endpoints; an unknown AVB interface index counts as 0.
        /// </summary>
        protected MessageCenterLogWithConnection(IAvdeccConnection connection, UInt16? avbInterfaceIndex)
            : this(connection.ListenerEntityId, connection.ListenerStreamIndex, connection.TalkerEntityId, connection.TalkerStreamIndex, avbInterfaceIndex ?? 0)
        {
        }
    }
}
