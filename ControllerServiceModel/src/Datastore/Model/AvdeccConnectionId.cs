/*
 * Value-equal connection key of listener and talker entity IDs and stream indexes.
 */
using System;

namespace ControllerServiceModel.Datastore.Model
{
    public record struct AvdeccConnectionId(ulong ListenerEntityId, ushort ListenerStreamIndex, ulong TalkerEntityId, ushort TalkerStreamIndex) : IEquatable<AvdeccConnectionId>;
}
