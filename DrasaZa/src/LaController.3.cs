using System;
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using la.atdeccAutomation.AutomationController;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using la.avdecc.jsonSerialization;
using la.networkInterfaceHelper;
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using ControllerServiceModel.Helpers;
using ControllerServiceModel.Utilities;
using NLog;
using Sentry;

namespace DrasaZa
{
    public abstract partial class LaController : la.atdeccAutomation.AutomationController.Observer, IOnlineStatus, ILaController, IDisposable
    {
        /// <summary>
        /// Takes a snapshot of all FastConnect streams on the entity at a particular moment in time.
        /// </summary>
        /// <param name="entityId">The eid of the entity to take the snapshot of.</param>
        /// <returns>A collection of FastConnect connections at that moment in time.</returns>
        /// <exception cref="LaControllerAlreadyDisposedException"/>
        /// <exception cref="EntityNotControlledException"></exception>
        /// <exception cref="StreamCommandRejectedException"></exception>
        /// <exception cref="StreamCommandNotImplementedException"></exception>
        /// <exception cref="StreamCommandBadArgumentsException"></exception>
        /// <exception cref="StreamCommandInProgressException"></exception>
        /// <exception cref="StreamCommandTimedoutException"></exception>
        public IEnumerable<IAvdeccConnection> getFastConnects(ulong entityId)
        {
            if (_controller == null)
            {
                string errorMsg = "Get Fast Connects cannot be performed if the _controller or _executor has been disposed.";
                logger.Error(errorMsg);
                throw new LaControllerAlreadyDisposedException(errorMsg);
            }

            SmartReaderWriterLockSlim.UsingWriteLock cglw = null;
            ControlledEntity entity = null;
            // Connections.
            var txStreamActiveConnections = new List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>();

            try
            {
                logger.Info($"Get Fast Connects for {entityId}.");
                cglw = _controller.getControlledEntityWriteLock(entityId);

                entity = cglw.getEntity();

                // Workaround: getStreamInfo call is not returning valid value for milan12 devices for tx connections so using counters to confirm
                var counters = entity.getCounters();
                // Counter validity is computed once per direction for the entity before the loops.
                // Talker validity decides whether output counters are read at all, and listener
                // validity gates the whole input scan.
                bool talkerCountersValid = _controller.GetAemControllerSubstitute().isStreamCountersValid(entity, DescriptorType.STREAM_OUTPUT);
                bool listenerCountersValid = _controller.GetAemControllerSubstitute().isStreamCountersValid(entity, DescriptorType.STREAM_INPUT);

                for (ushort i = 0; i < entity.getTalkerStreamSources(); ++i)
                {
                    var getsiResult = entity.getStreamOutputInfo(i);
                    if (getsiResult.Item1 == LocalEntity.ControlStatus.Success && getsiResult.Item2 != null)
                    {
                        logger.Info($"{entity.getEntityId()} stream output {i} getOutputInfo returned success and connected output count {getsiResult.Item2.Value.connectionCount}.");

                        if (getsiResult.Item2.Value.connectionCount >= 1)
                        {
                            if (talkerCountersValid)
                            {
                                var counters17221 = entity.getStreamOutputCounters(i).getCounters_17221();

                                // A connected output is recorded only when its 17221 counters
                                // contain STREAM_START or ADP_DISCOVER. A connection count of one
                                // or more alone is not enough.
                                if (counters17221.TryGetValue(StreamOutputCounterValidFlag17221.STREAM_START, out uint startValue)
                                    || counters17221.TryGetValue(StreamOutputCounterValidFlag17221.ADP_DISCOVER, out _))
                                {
                                    txStreamActiveConnections.Add(new Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>(getsiResult.Item2.Value.talkerStream, getsiResult.Item2.Value.listenerStream, AvdeccConnectionType.RedundantFastConnect));
                                    // startValue is a uint, so the null comparison is always true.
                                    // When only ADP_DISCOVER was present, the text shows the
                                    // default 0.
                                    var startText = startValue != null ? startValue.ToString() : "null";
                                    string msg = $"{entity.getEntityId()}:STREAM_OUTPUT SRP Transmit Start is set to '{startText}' For Connected Streams '{ControllerManager.ToHexString(getsiResult.Item2.Value.talkerStream.entityID)}:" + $"{getsiResult.Item2.Value.talkerStream.streamIndex}' " +
                                                  $"--> '{ControllerManager.ToHexString(getsiResult.Item2.Value.listenerStream.entityID)}:{getsiResult.Item2.Value.listenerStream.streamIndex}'.";
                                    logger.Info(msg);

                                }

                            }

                            else if (counters.Count == 0)
                            {
                                logger.Warn($"{entity.getEntityId()} stream output {i} counters are not valid.");

                            }
                            else if (getsiResult.Item3 == LocalEntity.AemCommandStatus.AEM_PROTOCOL_IN_PROGESS)
                            {
                                logger.Warn($"{entity.getEntityId()} stream output {i} not subscribed to counter notifications.");
                            }
                        }
                    }
                }

                // now check only the stream listener side
                if (listenerCountersValid)
                {
                    // check for rx connections
                    for (ushort i = 0; i < entity.getListenerStreamSinks(); ++i)
                    {
                        var getsiResult = entity.getStreamInputInfo(i);
                        if (getsiResult.Item1 == LocalEntity.ControlStatus.Success && getsiResult.Item2 != null)
                        {
                            logger.Info($"{entity.getEntityId()} stream input {i} getInputInfo returned success and connection count is {getsiResult.Item2.Value.connectionCount}.");
                            if (getsiResult.Item2.Value.connectionCount >= 1)
                            {
                                // counters of stream input side should be also valid
                                var counters17221 = entity.getStreamInputCounters(i).getCounters_17221();
                                if (counters17221.TryGetValue(StreamInputCounterValidFlag17221.STREAM_START, out uint startValue)
                                    || counters17221.TryGetValue(StreamInputCounterValidFlag17221.ADP_DISCOVER, out _))
                                {
                                    // Input-side connections go into the same list as the output
                                    // side, so one stream pair seen from both ends can appear
                                    // twice before interpretation.
                                    txStreamActiveConnections.Add(new Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>(getsiResult.Item2.Value.talkerStream, getsiResult.Item2.Value.listenerStream, AvdeccConnectionType.RedundantFastConnect));
                                    var startText = startValue != null ? startValue.ToString() : "null";
                                    string msg = $"{entity.getEntityId()}:STREAM_INPUT SRP Listener Start is set to '{startText}' For Connected Streams '{ControllerManager.ToHexString(getsiResult.Item2.Value.talkerStream.entityID)}:" + $"{getsiResult.Item2.Value.talkerStream.streamIndex}' " +
                                                  $"--> '{ControllerManager.ToHexString(getsiResult.Item2.Value.listenerStream.entityID)}:{getsiResult.Item2.Value.listenerStream.streamIndex}'.";
                                    logger.Info(msg);
                                }
                            }
                            else if (counters.Count == 0)
                            {
                                logger.Warn($"{entity.getEntityId()} stream input {i} counters are not valid.");

                            }
                            else if (getsiResult.Item3 == LocalEntity.AemCommandStatus.AEM_PROTOCOL_IN_PROGESS)
                            {
                                logger.Warn($"{entity.getEntityId()} stream input {i} not subscribed to counter notifications.");
                            }
                        }
                    }
                }
            }
            catch (ControllerServiceException) { throw; }
            catch (System.ApplicationException) { throw; }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ControllerManager.ToHexString(entityId)}: Method 'getFastConnects' has failed.", ex);
            }
            finally
            {
                // The entity write lock is released before the interpretation step, so entity
                // lookups below run on a separate copy without holding it.
                cglw?.Dispose();
            }

            var allEntities = _controller.getControlledEntitiesWrapperCopy();
            // The same list is passed as both arguments. The id lambda produces
            // "hexEntityId:streamIndex" labels, and entity lookup yields null for ids not
            // currently controlled.
            return ConnectionInterpreter.interpretForV1RedundantFastConnect(txStreamActiveConnections, txStreamActiveConnections,
                                                                            nodeId => $"{ControllerManager.ToHexString(nodeId.EntityId)}:{nodeId.StreamIndex}",
                                                                            entityId => allEntities.TryGetValue(entityId, out IAvdeccEntity foundEntity) ? foundEntity : null,
                                                                            logger);

        }

        /// <summary>
        /// Takes a connection snapshot of all streaming connections on an entity according to the last stream connection query.
        /// </summary>
        /// <param name="entityId">The eid of the entity to take the snapshot of.</param>
        /// <returns>A collection of active stream connections.</returns>
        /// <exception cref="LaControllerAlreadyDisposedException">The _controller has been disposed and is therefore not usable.</exception>
        /// <exception cref="ApplicationException">Method 'getControllerListenerConnections' has failed.</exception>
        public IEnumerable<IAvdeccConnection> getControllerListenerConnections(ulong entityId)
        {
            if (_controller == null)
            {
                string errorMsg = "Get controller listener connections cannot be performed if the _controller or _executor has been disposed.";
                logger.Error(errorMsg);
                throw new LaControllerAlreadyDisposedException(errorMsg);
            }

            SmartReaderWriterLockSlim.UsingWriteLock cglw = null;
            ControlledEntity entity = null;
            // Connections.
            var connectedStreamSinks = new List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>();

            try
            {
                cglw = _controller.getControlledEntityWriteLock(entityId);

                entity = cglw.getEntity();
                for (ushort i = 0; i < entity.getListenerStreamSinks(); ++i)
                {
                    var getsiResult = entity.getListenerConnectedTalkerStream(i);
                    if (getsiResult.Item1 == LocalEntity.ControlStatus.Success && getsiResult.Item2 != null)
                    {
                        logger.Info($"{entity.getEntityId()}:{i} GET_LISTENER_CONNECTED_TALKER_STREAM command returned success and connection count is {getsiResult.Item2.Value.fastConnectTalkerStreams.Count()}.");
                        if (getsiResult.Item2.Value.fastConnectTalkerStreams.Any())
                        {
                            foreach (var talkerStream in getsiResult.Item2.Value.fastConnectTalkerStreams)
                            {
                                // Pairs the local input stream at index i with each fast-connect
                                // talker stream. One sink reporting three talkers adds three
                                // tuples.
                                connectedStreamSinks.Add(new Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>(entity.getListenerStreamInputs().ElementAt(i).Value.staticModel.localStream, talkerStream, AvdeccConnectionType.RedundantFastConnect));
                            }
                        }
                    }
                }
            }
            catch (ControllerServiceException) { throw; }
            catch (System.ApplicationException) { throw; }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ControllerManager.ToHexString(entityId)}: Method 'getControllerListenerConnections' has failed.", ex);
            }
            finally
            {
                cglw?.Dispose();
            }

            // Drops the connection type from each tuple. The interpreter here receives plain
            // stream pairs.
            List<Tuple<StreamIdentification, StreamIdentification>> connections = new List<Tuple<StreamIdentification, StreamIdentification>>();
            foreach (var connectedStreamSink in connectedStreamSinks)
            {
                connections.Add(new Tuple<StreamIdentification, StreamIdentification>(connectedStreamSink.Item1, connectedStreamSink.Item2));
            }

            var allEntities = _controller.getControlledEntitiesWrapperCopy();
            return ConnectionInterpreter.interpretForV1RedundantFastConnect(connections, connections,
                                                                            nodeId => $"{ControllerManager.ToHexString(nodeId.EntityId)}:{nodeId.StreamIndex}",
                                                                            entityId => allEntities.TryGetValue(entityId, out IAvdeccEntity foundEntity) ? foundEntity : null,
                                                                            logger);
        }

        /// <summary>
        /// Asks the controller to refresh the given entity, if the controller is still available.
        /// </summary>
        /// <param name="entity">The entity to refresh.</param>
        public void RefreshEntity(IAvdeccEntity entity)
        {
            // Does nothing silently when the controller has been disposed, unlike the query
            // methods, which throw.
            _controller?.refreshEntity(new UniqueIdentifier(entity.EntityId));
        }

        /// <summary>
        /// Tells whether the controller is still available.
        /// </summary>
        public bool IsControllerAvailable()
        {
            return _controller != null;
        }

        /// <summary>
        /// Loads all observers into our safe storage for purposes of handling observer disposal before LaController may be garbage collected.
        /// </summary>
        /// <exception cref="LaControllerAlreadyDisposedException"></exception>
        internal void setupLaObservers()
        {
            if (_controller == null)
            {
                string errorMsg = "Setup Observers cannot be performed if the _controller or _executor has been disposed.";
                logger.Error(errorMsg);
                throw new LaControllerAlreadyDisposedException(errorMsg);
            }

            // Holds _lockObject so that setup and disposeLaObservers do not interleave over
            // safeObserversWrapperSet.
            lock (_lockObject)
            {
                // For each of our current observers, set up and register.
                // We are using custom "SafeControllerObserver" so that we don't prevent our UI7 wrapper from being released.
                // We still need to maintain this wrapper in this way so that we can dispose of "LaController" without explicit removal of observers by the client.
                // This scenario happens within the system when the ApplicationDataSouceAdapter, our base wrapper for all clients of Enterprise Controller,
                // is garbage collected without prior knowledge to the ApplicationDataSourceAdapter such as through garbage collection without Dispose being explicitly called.
                if (m_Observers != null)
                {
                    foreach (var observer in m_Observers)
                    {
                        // Every entry in m_Observers gets a wrapper and is registered, even if it
                        // is not a ControllerObserver. In that case the wrapper is registered with
                        // no inner observer set.
                        var safeObserver = new SafeControllerObserver();
                        if (observer is ControllerObserver controllerObserver)
                        {
                            safeObserver.setObserver(controllerObserver);
                        }
                        _controller.registerObserver(safeObserver);
                        // TryAdd keeps the first wrapper if the observer is already a key. A
                        // repeated setup still registers the new wrapper with the controller, but
                        // it is not stored and so is never unregistered by disposeLaObservers.
                        safeObserversWrapperSet.TryAdd(observer, safeObserver);
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters the Observer objects that we have safely held onto after our LaController has been disposed of.
        /// </summary>
        /// <exception cref="LaControllerAlreadyDisposedException"></exception>
        internal void disposeLaObservers()
        {
            if (_controller == null)
            {
                string errorMsg = "Remove Observers cannot be performed if the _controller or _executor has been disposed.";
                logger.Error(errorMsg);
                throw new LaControllerAlreadyDisposedException(errorMsg);
            }

            lock (_lockObject)
            {
                foreach (var safeObserver in safeObserversWrapperSet.Values)
                {
                    try
                    {
                        // Here we are giving the user a chance to react if they need to.
                        safeObserver.OnControllerOffline();

                        _controller.unregisterObserver(safeObserver);
                    }
                    catch (ObjectDisposedException)
                    {
                        logger.Warn($"Warning: Disposed of observer {safeObserver} once already.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the observer was never wrapped by setupLaObservers.
        /// </summary>
        SafeControllerObserver findSafeObserver(ControllerObserver observer)
        {
            if (safeObserversWrapperSet.TryGetValue(observer, out SafeControllerObserver safeObserver))
            {
                return safeObserver;
            }

            return null;
        }

        internal bool isSafeObserverRegistered(SafeControllerObserver safeObserver)
        {
            // Has no disposed check and dereferences _controller directly.
            return _controller.isObserverRegistered(safeObserver);
        }

        #region IOnlineStatus

        /// <summary>
        /// Runs synchronously and returns a completed task; it never awaits anything. Registering
        /// the same handler twice adds it twice to the invocation list.
        /// </summary>
        public async Task RegisterForControllerOnlineStatusChanges(EventHandler<OnlineStatusChangedEventArgs> onOnlineStatusChanged)
        {
            // As we are using lock-free techniques for this multi-cast delegate,
            // we try to add the event handler again if another thread changed it in the meantime.
            while (true)
            {
                var receivedHandle = acf;
                var incomingHandle = receivedHandle;
                incomingHandle += onOnlineStatusChanged;
                // Writes the combined delegate only if acf still holds receivedHandle. If another
                // thread changed acf in between, the loop reads again, so neither registration is
                // lost.
                var exchangedHandle = Interlocked.CompareExchange(ref acf, incomingHandle, receivedHandle);

                // The exchange took place only if the handle was unchanged since we read it.
                if (exchangedHandle == receivedHandle)
                    break;
            }
        }
        public async Task UnregisterForControllerOnlineStatusChanges(EventHandler<OnlineStatusChangedEventArgs> onOnlineStatusChanged)
        {
            // As we are using lock-free techniques for this multi-cast delegate,
            // we try to remove the event handler again if another thread changed it in the meantime.
            while (true)
            {
                var receivedHandle = acf;
                var incomingHandle = receivedHandle;
                // Removing a handler that is not present leaves the delegate unchanged. The loop
                // still ends after a single successful exchange.
                incomingHandle -= onOnlineStatusChanged;
                var exchangedHandle = Interlocked.CompareExchange(ref acf, incomingHandle, receivedHandle);

                // The exchange took place only if the handle was unchanged since we read it.
                if (exchangedHandle == receivedHandle)
                    break;
            }
        }

        #endregion

        #region ILaController

        /// <summary>
        /// Dispose of (actually halt communication to) all AVDECC entities that the current controller is communicating with.
        /// </summary>
        /// <exception cref="LaControllerAlreadyDisposedException">The controller has already been disposed of.</exception>
        public async Task DisposeAllEntities()
        {
            if (_controller == null)
            {
                string errorMsg = "Disposing already disposed instance of CEnterpriseController.";
                logger.Error(errorMsg);
                throw new LaControllerAlreadyDisposedException(errorMsg);
            }

            logger.Info("DisposeAllEntities()");

            // Releasing the controlled entities has to finish before the executor is destroyed and
            // disposed below. The awaited continuation can resume on any thread, so nothing after
            // this line may rely on the caller's context.
            await _controller.forceReleaseAllControlledEntitiesFromExecutor(_executor.getExecutorName()).ContinueOnAnyThread();

            logger.Info("FORCED RELEASE DONE");

            // FULLY Release the _executor and dispose our handle to it.
            ExecutorManager.getInstance().destroyExecutor(_executorName);
            _executor.Dispose();
            // Only the executor handle is cleared here; _controller stays set. A second call
            // therefore passes the disposed check and reaches _executor.getExecutorName() on a
            // null executor.
            _executor = null;
        }
        #endregion
    }
}
