/*
 * Identifies a connection by talker and listener device entity IDs only.
 */
using Model.Controller;

namespace ViewModels.CommonObservables;

public readonly record struct HeaderConnectionId(EntityId talkerId, EntityId listenerId);
