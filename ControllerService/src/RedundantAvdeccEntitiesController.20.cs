/*
 * Declares the controller's four public events, which carry entity online and offline changes,
 * pending operation state changes and remote controller online notices to subscribers.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
#nullable enable

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
    {
        private sealed partial record EntityPendingOperation(ulong entityId, string name) { }

        /// <summary>
        /// The payload is the IAvdeccEntity itself, not an EventArgs subclass.
        /// </summary>
        public event EventHandler<IAvdeccEntity>? OnEntityOnline;
        public event EventHandler<EntityOfflineEventArgs>? OnEntityOffline;
        /// <summary>
        /// Nullable, so raising it with no subscribers needs a null check.
        /// </summary>
        public event EventHandler<PendingOperationStateChangeEvent>? OnPendingOperationStateChanged;
        public event EventHandler<AvdeccControllerEventArgs>? OnRemoteControllerOnline;
    }
}
