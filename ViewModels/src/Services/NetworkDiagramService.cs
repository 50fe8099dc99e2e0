/*
 * Turns the filtered device list into a diagram model and keeps its error and PTP state up to
 * date. The DiagramDevices getter builds one DiagramDevice per device and sets info icons on its
 * talker streams. It then links talkers to listeners through GenerateTopology calls handed to the
 * dispatcher, and seeds or trims the primary and secondary dictionaries keyed by ClockId. The
 * error-counter handler replaces both dictionaries while holding a global mutex, and it gives each
 * diagram device the larger of its two errors. The devices-updated handler walks the diagram tree
 * to copy neighbors and errors and to push PTP property changes to talkers. SelectedErrorType
 * drives a family of boolean flags, which are raised again on the UI thread whenever it changes.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Counters;
using Model.StreamInfo;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using Model;
using Model.Controller;
using Model.OnlineMode;
using NLog;
using System;
using System.Text;
using System.ComponentModel;
using System.Threading;
using Model.Analytics;
using Model.StreamConnections;
using Model.SystemId;

namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    /// <summary>
    /// Source of DeviceEntities, which every build and error check reads, and of the DevicesUpdated
    /// event handled below.
    /// </summary>
    private readonly IFilteredDevicesService _onlineMilanDevicesService;
    /// <summary>
    /// Raises CounterUpdated with fresh primary and secondary error dictionaries, which
    /// ErrorCountersOnCounterUpdated installs.
    /// </summary>
    private readonly IErrorCountersService _errorCountersService;
    private readonly IStreamConnectionsService _connectionsService;
    private readonly IAnalyticsService _analyticsService;
    /// <summary>
    /// Runs work on the UI thread: topology generation, the devices-updated pass and every property
    /// notification in this class go through it.
    /// </summary>
    private readonly IDispatcherService _dispatcherService;
    private readonly ILocalizationService _localizationService;
    /// <summary>
    /// Looks up the IDevice for a ClockId when talkers and listeners are built; it is also handed
    /// to each DiagramListener and DiagramTalker created here.
    /// </summary>
    private readonly IDeviceSystemService _deviceSystemService;
    private readonly Logger _logger;

    /// <summary>
    /// Stores the services, subscribes to both update events, creates the two dictionaries and
    /// computes the first error flag, in that order.
    /// </summary>
    public NetworkDiagramService(IFilteredDevicesService onlineMilanDevicesService,
        IErrorCountersService errorCountersService,
        IStreamConnectionsService connectionsService,
        IAnalyticsService analyticsService,
        IDispatcherService dispatcherService,
        ILocalizationService localizationService,
        IDeviceSystemService deviceSystemService)
    {
        _logger = LogManager.GetCurrentClassLogger();

        _onlineMilanDevicesService = onlineMilanDevicesService;
        _errorCountersService = errorCountersService;
        _connectionsService = connectionsService;
        _analyticsService = analyticsService;
        _dispatcherService = dispatcherService;
        _localizationService = localizationService;
        _deviceSystemService = deviceSystemService;

        // The handlers run on whatever thread raises the events; each one sends its UI-bound work
        // to the dispatcher.
        _onlineMilanDevicesService.DevicesUpdated += UpdatedDevicesOnDevicesUpdated;
        _errorCountersService.CounterUpdated += ErrorCountersOnCounterUpdated;

        _primaryDiagramDevices = new Dictionary<ClockId, DiagramDevice>();
        _secondaryDiagramDevices = new Dictionary<ClockId, DiagramDevice>();

        // Runs after the dictionaries exist because HasNetworkingErrors looks clock ids up in both
        // of them.
        HasInterconnectedNetworkError = HasNetworkingErrors();
    }

    /// <summary>
    /// One DiagramDevice per clock id. UpdateDiagramDevices reads it as the source when
    /// avbInterfaceIndex is 1.
    /// </summary>
    private Dictionary<ClockId, DiagramDevice> _primaryDiagramDevices;
    /// <summary>
    /// Counterpart of the primary dictionary, read as the source when avbInterfaceIndex is -1;
    /// HasNetworkingErrors and the counter handler compare entries across the two by clock id.
    /// </summary>
    private Dictionary<ClockId, DiagramDevice> _secondaryDiagramDevices;

    /// <summary>
    /// The generated property raises change notifications; it is recomputed on the UI thread after
    /// each counter update.
    /// </summary>
    [ObservableProperty]
    private bool _hasInterconnectedNetworkError;

    #region Operators

    /// <summary>
    /// Sends the error value to whichever object holds the counter: the device itself, or the
    /// Device of a listener or talker. A listener or talker without a Device and any other entity
    /// type are left untouched.
    /// </summary>
    private static void SetErrorCounter(DiagramEntity entity, ErrorContext? errorContextValue = null)
    {
        if (entity is DiagramDevice device)
        {
            device.SetErrorCounter(errorContextValue);
        }
        else if (entity is DiagramListener listener)
        {
            listener.Device?.SetErrorCounter(errorContextValue);
        }
        else if (entity is DiagramTalker talker)
        {
            talker.Device?.SetErrorCounter(errorContextValue);
        }
    }

    /// <summary>
    /// A null flag reassigns IsOnline to its own value and leaves it unchanged; true stamps
    /// LastMessageReceived with the current time; false sets it to DateTime.MinValue. The only call
    /// in this class passes default, which is the null case.
    /// </summary>
    private static void SetOnlineLinkState(DiagramEntity entity, bool? conformLastMessageReceived)
    {
        if (entity is DiagramDevice device)
        {
            if (!conformLastMessageReceived.HasValue)
            {
                device.IsOnline = device.IsOnline;
            }
            else
            {
                // Example: passing true stamps DateTime.Now, passing false stamps
                // DateTime.MinValue.
                device.LastMessageReceived = conformLastMessageReceived.GetValueOrDefault()
                    ? DateTime.Now
                    : DateTime.MinValue;
            }
        }
        else if (entity is DiagramListener listener)
        {
            // A listener with no device has nothing to stamp, so the method stops here; the talker
            // branch below does the same.
            if (listener.Device is null) return;

            if (!conformLastMessageReceived.HasValue)
            {
                listener.Device.IsOnline = listener.Device.IsOnline;
            }
            else
            {
                listener.Device.LastMessageReceived = conformLastMessageReceived.GetValueOrDefault()
                    ? DateTime.Now
                    : DateTime.MinValue;
            }
        }
        else if (entity is DiagramTalker talker)
        {
            if (talker.Device is null) return;

            if (!conformLastMessageReceived.HasValue)
            {
                talker.Device.IsOnline = talker.Device.IsOnline;
            }
            else
            {
                talker.Device.LastMessageReceived = conformLastMessageReceived.GetValueOrDefault()
                    ? DateTime.Now
                    : DateTime.MinValue;
            }
        }
    }

    /// <summary>
    /// For every clock id present in both dictionaries, writes the secondary entry's Error into the
    /// primary entry. Ids found in only one dictionary keep their counters.
    /// </summary>
    private void CopyPreviousErrors(Dictionary<ClockId, DiagramDevice> primaryDevice,
        Dictionary<ClockId, DiagramDevice> secondaryDevice)
    {
        // Intersect yields each shared key once, so an id is copied at most one time even if its
        // key repeats in the enumeration.
        var keysInBothDevice = primaryDevice.Keys.Intersect(secondaryDevice.Keys);

        foreach (var key in keysInBothDevice)
        {
            if (!primaryDevice.TryGetValue(key, out var primaryDiagramDevice)) continue;

            if (!secondaryDevice.TryGetValue(key, out var secondaryDiagramDevice)) continue;

            primaryDiagramDevice.SetErrorCounter(secondaryDiagramDevice.Error);
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Runs on the thread that raised the event. It gathers the diagram's devices, installs the new
    /// dictionaries and sets each device's counter to the larger of its two errors, all while
    /// holding the shared mutex. After releasing the mutex it queues the recomputation of the error
    /// flag.
    /// </summary>
    private void ErrorCountersOnCounterUpdated(object sender, ErrorCountersEventArgs e)
    {
        // Blocks until the global mutex is free. The finally block releases it even if the update
        // throws, so other holders of the same mutex are not starved.
        GlobalDataProvider.LastNetworkMessageTimeoutMutex.WaitOne();
        try
        {

        // Combines the top-level devices with the devices of their flattened listener and talker
        // streams, dropping nulls. DiagramDevices is rebuilt on every access and this query is
        // lazy, so both builds happen when the foreach enumerates it, after the dictionaries have
        // been replaced.
        var all = DiagramDevices.Concat(
            DiagramDevices.Select(d => d.Flatten())
                .SelectMany(o => o.ListenerStreams.Concat(o.TalkerStreams))
                .Where(o => o is not null)
                .Select(o => (o as DiagramListener)?.Device ?? (o as DiagramTalker)?.Device)).Where(o => o is not null);

        // Copy previous counters before the update to avoid zero'ing the counter.
        CopyPreviousErrors(PrimaryDiagramDevices,
            SecondaryDiagramDevices);

        // Update PrimaryDiagramDevices and SecondaryDiagramDevices
        PrimaryDiagramDevices = e.FaultyDevicesErrorCounters.PrimaryErrors;
        // From here on, the dictionary lookups in the loop and in every other member use the
        // event's dictionaries.
        SecondaryDiagramDevices = e.FaultyDevicesErrorCounters.SecondaryErrors;

        // Example: if the primary Error is the larger one it is used. Otherwise the secondary
        // Error wins, and that includes a tie.
        foreach (var device in all)
        {
            // The null-forgiving operators rely on the filter above for the device and assume
            // every device has a Clock.
            if (!e.FaultyDevicesErrorCounters.PrimaryErrors.TryGetValue(device!.Clock!.Id,
                    out var primaryDiagramDevice))
            {
                // A device that is missing from either dictionary gets SetErrorCounter with no
                // value, and the loop moves on to the next device.
                device.SetErrorCounter();
                continue;
            }

            if (!e.FaultyDevicesErrorCounters.SecondaryErrors.TryGetValue(device.Clock.Id,
                    out var secondaryDiagramDevice))
            {
                device.SetErrorCounter();
                continue;
            }

            device.SetErrorCounter(primaryDiagramDevice.Error > secondaryDiagramDevice.Error
                ? primaryDiagramDevice.Error
                : secondaryDiagramDevice.Error);
        }

        }
        finally
        {
            GlobalDataProvider.LastNetworkMessageTimeoutMutex.ReleaseMutex();
        }

        // Queued after the mutex is released so that the UI-thread recomputation does not run
        // while the mutex is held.
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            // Update HasInterconnectedNetworkError
            HasInterconnectedNetworkError = HasNetworkingErrors();
        });
    }

    /// <summary>
    /// On the UI thread, runs UpdateDiagramDevices over the primary and then the secondary
    /// dictionary. The index passed to each pass decides which dictionary serves as the source of
    /// listener devices.
    /// </summary>
    private void UpdatedDevicesOnDevicesUpdated(object? sender, DevicesUpdatedEventArgs e)
    {
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            // Example: without an IsPtpGrandLeader change the primary pass gets 1 and the
            // secondary pass gets -1. With such a change the primary pass gets -1 and reads the
            // secondary dictionary, and the secondary pass gets 1.
            int avbInterfaceIndex = 1;

            if (e.EntityUpdatesDictionary.SelectMany(o => o.Value).Any(o =>
                    o.PropertyName == nameof(DiagramDevice.IsPtpGrandLeader)))
            {
                avbInterfaceIndex = -1;
            }

            UpdateDiagramDevices(PrimaryDiagramDevices, avbInterfaceIndex);

            // The index is reset to -1 before the secondary pass. Without a grand leader change it
            // stays -1, so the secondary side reads from SecondaryDiagramDevices.
            avbInterfaceIndex = -1;

            if (e.EntityUpdatesDictionary.SelectMany(o => o.Value).Any(o =>
                    o.PropertyName == nameof(DiagramDevice.IsPtpGrandLeader)))
            {
                avbInterfaceIndex = 1;
            }

            UpdateDiagramDevices(SecondaryDiagramDevices, avbInterfaceIndex);
        });
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a DiagramListener for a listener device and null for any other device, so callers
    /// must handle null.
    /// </summary>
    private DiagramEntity? GenerateDiagramEntity(IDevice device, ushort avbInterfaceIndex)
    {
        DiagramEntity? diagramEntity = null;

        if (device.IsListener)
        {
            diagramEntity = new DiagramListener(device, avbInterfaceIndex, _deviceSystemService);
        }

        return diagramEntity;
    }

    /// <summary>
    /// For each clock id in the diagram that the updated dictionary also contains, does a
    /// depth-first walk from the matching diagram device. The walk carries the chain of listener
    /// entities taken to reach each node. The first node that EqualsWithProperties matches gets its
    /// state updated, and return then ends the whole method, not only the current walk.
    /// </summary>
    private void UpdateDiagramDevices(IDictionary<ClockId, DiagramDevice> faultyStreamsById, int avbInterfaceIndex)
    {
        // DiagramDevices builds a new list on every access, so the lookup below runs against a
        // fresh list and matches by clock id rather than by reference.
        foreach (var clockId in DiagramDevices.Where(d => d.Clock is not null).Select(d => d.Clock!.Id))
        {
            if (!faultyStreamsById.TryGetValue(clockId, out var updatedDiagramDevice))
            {
                continue;
            }

            var diagramDeviceInDiagram =
                DiagramDevices.FirstOrDefault(o => o.Clock is not null && o.Clock.Id.Equals(clockId));

            if (diagramDeviceInDiagram is null)
            {
                continue;
            }

            // Each stack item pairs an entity with the list of listener entities between the root
            // and that entity; the root starts with an empty list.
            var diagramEntitiesToQuery = new Stack<Tuple<DiagramEntity, List<DiagramEntity>>>();

            diagramEntitiesToQuery.Push(new Tuple<DiagramEntity, List<DiagramEntity>>(diagramDeviceInDiagram,
                new List<DiagramEntity>()));

            while (diagramEntitiesToQuery.Count > 0)
            {
                var o = diagramEntitiesToQuery.Pop();
                var diagramEntityInDiagram = o.Item1;
                var asPath = o.Item2;

                #region *** DiagramDevice ***

                // This is a device match: take the updated neighbors and errors, push PTP updates
                // down each connected talker stream, then rebuild AsPath over the listener tree.
                if (diagramEntityInDiagram is DiagramDevice diagramDeviceInDiagram2 &&
                    updatedDiagramDevice.EqualsWithProperties(diagramDeviceInDiagram2))
                {
                    diagramDeviceInDiagram2.SetNeighbors(updatedDiagramDevice.Neighbors);
                    CopyDiagramErrors(diagramDeviceInDiagram2, updatedDiagramDevice);

                    // The foreach casts each dynamic entity of the root device's talker to
                    // IAvbOutputStream, so a value of another type throws InvalidCastException.
                    foreach (IAvbOutputStream talker in diagramDeviceInDiagram.Talker.DynamicsEntitiesDictionary
                                 .SelectMany(v => v.Value))
                    {
                        // Only 1 and -1 are valid; the devices-updated handler passes nothing
                        // else, and any other value throws ArgumentOutOfRangeException.
                        Dictionary<ClockId, DiagramDevice> source = avbInterfaceIndex switch
                        {
                            1 => PrimaryDiagramDevices,
                            -1 => SecondaryDiagramDevices,
                            _ => throw new ArgumentOutOfRangeException(nameof(avbInterfaceIndex),
                                avbInterfaceIndex, null)
                        };

                        // A talker stream with no connected listeners is skipped.
                        if (!talker.ConnectedListeners.Any()) continue;
                        // The first connected listener's UniqueId is used as a clock id in the
                        // source dictionary. If it is not found, return ends the whole update, not
                        // just this stream.
                        if (!source.TryGetValue(talker.ConnectedListeners.First().UniqueId,
                                out var listenerDeviceNotPropagated))
                        {
                            return;
                        }

                        // With an empty path this is the root device's talker; otherwise it is the
                        // talker of the last entity on the path.
                        var talkerEntity = asPath.Count <= 0
                            ? diagramDeviceInDiagram.Talker
                            : asPath[^1].Talker;

                        DiagramEntity? currentListener = talkerEntity;

                        // baseEvery stays 0. For each path entity, the aggregate skips the first
                        // id of its AsPath and takes ids until that first id comes up again.
                        // Example: [A,B,C,A,D] contributes [B,C], and the contributions of all
                        // entities are concatenated in order.
                        var baseEvery = 0;
                        foreach (var u in asPath.Select(o => o.AsPath).Aggregate(new List<ClockId>(),
                                     (current, path) =>
                                         current.Concat(path.Skip(baseEvery + 1)
                                             .TakeWhile(o => !o.Equals(path[baseEvery]))).ToList()))
                        {
                            // Ids missing from the source are skipped. Each id that is found
                            // becomes the device of the current entity, and the walk then moves to
                            // that entity's first listener stream. It stops early when there is
                            // none.
                            if (!source.TryGetValue(u,
                                    out var listenerDevice))
                            {
                                continue;
                            }

                            currentListener.Device = listenerDevice;
                            currentListener = currentListener.ListenerStreams.FirstOrDefault();
                            if (currentListener is null) break;
                        }

                        // The last id of the reached entity's AsPath selects the device whose
                        // state is propagated. If it is missing, break leaves the talker loop and
                        // goes on to rebuild AsPath.
                        if (!source.TryGetValue(currentListener.AsPath.Last(),
                                out var listenerDevicePropagated))
                        {
                            break;
                        }

                        // Pairs the device reached along the path with the device found for the
                        // stream's first listener, and yields one update list per PTP property.
                        var deviceUpdatedEventArgs = GenerateDeviceUpdatedEventArgsForTalkers(listenerDevicePropagated,
                            listenerDeviceNotPropagated);
                        if (deviceUpdatedEventArgs is null)
                        {
                            continue;
                        }

                        // The second walk starts from the updated device's talker and follows the
                        // ids at the end of each path entity's AsPath.
                        var talkerStream = asPath.Count <= 0
                            ? updatedDiagramDevice.Talker
                            : asPath[^1].Talker;

                        currentListener = talkerStream;
                        // Example: with three entities on the path, k takes the values 0 and 1, so
                        // the last entity is not used.
                        for (var k = 0; k < asPath.Count - 1; k++)
                        {
                            if (!source.TryGetValue(asPath[k].AsPath.Last(),
                                    out var listenerDevice))
                            {
                                continue;
                            }

                            currentListener.Device = listenerDevice;
                            currentListener = currentListener.ListenerStreams.FirstOrDefault();
                            if (currentListener is null) break;
                        }

                        // Each generated list is delivered as its own DevicesUpdatedEventArgs
                        // under EntityId(default), which gives two EntityPropertyChanged calls for
                        // the two PTP properties.
                        if (currentListener?.Device is not null)
                        {
                            foreach (var deviceUpdated in deviceUpdatedEventArgs)
                            {
                                currentListener?.Device?.EntityPropertyChanged(new DevicesUpdatedEventArgs(
                                    new Dictionary<EntityId, IReadOnlyList<DeviceUpdatedEventArgs>?>
                                        { { new EntityId(default), deviceUpdated.ToList() } }));
                            }
                        }
                    }

                    // Depth-first pass over the listener tree from the root talker that resets
                    // every entity's AsPath.
                    var listenersQueue = new Stack<Tuple<DiagramEntity, List<ClockId>>>();

                    listenersQueue.Push(new Tuple<DiagramEntity, List<ClockId>>(diagramDeviceInDiagram.Talker,
                        new List<ClockId>()));

                    while (listenersQueue.Count > 0)
                    {
                        var p = listenersQueue.Pop();
                        var diagramEntity = p.Item1;
                        var currentAsPath = p.Item2;

                        // Each child is pushed with the parent's list joined to the parent's
                        // just-assigned AsPath, so a list of length n becomes 2n one level down.
                        // This walk starts from an empty list.
                        diagramEntity.AsPath = currentAsPath;

                        foreach (var u in diagramEntity.Owner.GetAllListenersEntities())
                        {
                            listenersQueue.Push(new Tuple<DiagramEntity, List<ClockId>>(u,
                                currentAsPath.Concat(diagramEntity.AsPath).ToList()));
                        }
                    }

                    // Ends UpdateDiagramDevices after the first matched device; any later clock
                    // ids are not processed in this call.
                    return;
                }

                #endregion

                #region *** DiagramListener ***

                // A listener match runs the owner's pending response handling and copies the
                // errors onto the listener's device, then ends the whole update.
                if (diagramEntityInDiagram is DiagramListener diagramListener &&
                    updatedDiagramDevice.EqualsWithProperties(diagramListener))
                {
                    updatedDiagramDevice.Owner?.InvokeIfRequiredWhenResponseIsReceived();
                    CopyDiagramErrors(diagramListener, updatedDiagramDevice);
                    return;
                }

                #endregion

                // No match yet: every listener entity of this node is pushed with the path
                // extended by that entity, so the walk goes deeper.
                foreach (var item in diagramEntityInDiagram.GetAllListenersEntities())
                {
                    diagramEntitiesToQuery.Push(new Tuple<DiagramEntity, List<DiagramEntity>>(item,
                        asPath.Concat(new[] { item })
                            .ToList()));
                }
            }
        }
    }

    #region *** GenerateDeviceUpdatedEventArgsForTalkers ***

    /// <summary>
    /// Returns one single-item list per property in properties: two lists, for IsPtpGrandLeader and
    /// IsPtpAcceptable. Each item carries the property name and the IsOnline value of the first
    /// device. It never returns null, and it logs both devices once per property.
    /// </summary>
    private IEnumerable<IEnumerable<DeviceUpdatedEventArgs>> GenerateDeviceUpdatedEventArgsForTalkers(
        DiagramDevice listenerDeviceWithError,
        DiagramDevice listenerDeviceWithoutError)
    {
        var properties = new string[]
            { nameof(DiagramDevice.IsPtpGrandLeader), nameof(DiagramDevice.IsPtpAcceptable) };

        const string stringBuilderLinePrefix = "  ";
        // Inside the interpolated string, {{n}} becomes a literal {n} that NLog fills from the
        // arguments of the Info call. {properties.Length} and {true} are filled in when the string
        // is built.
        var stringBuilderText =
            $"Comparing next two devices, for traffic errors and PTP grandmaster changes for talkers.\r\nDevice {{0}} is the one we receive errors from or PTP changes,\r\nDevice {{1}} is the one we assume the connection state as {true} or PTP state in proper state meaning the contrary.\r\n" +
            stringBuilderLinePrefix + $"Is traffic error {{2}}.\r\n" +
            $"{stringBuilderLinePrefix}{{0}}. {{3}}: '{{4}}', {{5}}: {{6}}, {{7}}: {{8}}, {{9}}: {{10}}, {{11}}: {{12}}, {{13}}: {{14}}.\r\n" +
            $"{stringBuilderLinePrefix}{{1}}. {{3}}: '{{4}}', {{5}}: {{15}}, {{7}}: {{16}}, {{9}}: {{17}}, {{11}}: {{18}}, {{13}}: {{19}}, {{14}}.\r\n" +
            $"{stringBuilderLinePrefix}Property {{20}} indifferent, for it's what triggers this method. All messages should be generated equal, for all talkers.\r\n" +
            $"{stringBuilderLinePrefix}Property {{21}} is relevant, for it's what we care about.\r\n" +
            $"Setting {properties.Length} {{22}}: {{23}} to propagate the received message into other connected device(s).\r\n" +
            $"{stringBuilderLinePrefix}Property {{24}} were retrieved and copied into some talker device(s) of {{0}}.";

        var deviceUpdatedEventArgs =
            new List<IEnumerable<DeviceUpdatedEventArgs>>();
        // Example: with two property names the loop runs twice and yields [[IsPtpGrandLeader,
        // IsOnline], [IsPtpAcceptable, IsOnline]].
        for (var index = 0; index < properties.Length; index++)
        {
            var propName = properties[index];
            var entityUpdates =
                new List<DeviceUpdatedEventArgs>
                {
                    new(propName, listenerDeviceWithError.IsOnline)
                };

            #region *** Logging ***

            // The arguments must stay in the order of the placeholder numbers {0} to {24} marked
            // beside them; inserting one shifts every later placeholder.
            _logger.Info(stringBuilderText,
                // ReSharper disable AccessToModifiedClosure
                // {0}
                listenerDeviceWithError.ToStringWithoutNetworkInterface(),
                // {1}
                listenerDeviceWithoutError.ToStringWithoutNetworkInterface(),
                // {2}
                listenerDeviceWithError.Talker.IsOnline,
                // {3}
                nameof(DiagramDevice.MacAddressString),
                // {4}
                listenerDeviceWithError.MacAddressString,
                // {5}
                nameof(DiagramDevice.IsPtpGrandLeader),
                // ReSharper disable RedundantBoolConversion
                // {6}
                listenerDeviceWithError.IsPtpGrandLeader.ToString(),
                // {7}
                nameof(DiagramDevice.IsPtpAcceptable),
                // {8}
                listenerDeviceWithError.IsPtpAcceptable.ToString(),
                // {9}
                nameof(DiagramDevice.PtpPriority1),
                // {10}
                listenerDeviceWithError.PtpPriority1.ToString(),
                // {11}
                nameof(DiagramDevice.PtpPriority2),
                // {12}
                listenerDeviceWithError.PtpPriority2.ToString(),
                // {13}
                nameof(DiagramDevice.LinkStatus),
                // {14}
                listenerDeviceWithError.LinkStatus.ToString(),
                // {15}
                listenerDeviceWithoutError.IsOnline,
                // {16}
                listenerDeviceWithoutError.IsPtpGrandLeader.ToString(),
                // {17}
                listenerDeviceWithoutError.IsPtpAcceptable.ToString(),
                // {18}
                listenerDeviceWithoutError.PtpPriority1.ToString(),
                // {19}
                listenerDeviceWithoutError.PtpPriority2.ToString(),
                // {20}
                nameof(DiagramDevice.IsOnline),
                // {21}
                propName,
                // {22}
                index,
                // {23}
                propName,
                // {24}
                propName
                // ReSharper restore AccessToModifiedClosure
                // ReSharper restore RedundantBoolConversion
            );

            #endregion

            // Each property's list is added on its own, so each one becomes a separate event
            // delivered by the caller.
            deviceUpdatedEventArgs.Add(entityUpdates);
        }

        return deviceUpdatedEventArgs;
    }

    #endregion

    /// <summary>
    /// Routes the device's Error through SetErrorCounter, so listener and talker targets write into
    /// their Device.
    /// </summary>
    private static void CopyDiagramErrors(DiagramEntity diagramEntityFromDiagram, DiagramDevice diagramEntity)
    {
        SetErrorCounter(diagramEntityFromDiagram, diagramEntity.Error);
    }


    /// <summary>
    /// Returns at once when the diagram is empty. Otherwise, for each top-level device with an
    /// Owner, runs the owner's pending response handling. It raises DevicesUpdated with an empty
    /// dictionary for every device whose owner has no connection from any active talker.
    /// </summary>
    public void UpdateLastCommunication()
    {
        if (!DiagramDevices.Any()) return;

        // Nothing is pushed inside the loop, so this visits each top-level device once, in reverse
        // list order. DiagramDevices is rebuilt here a second time after the Any check.
        var diagramDevicesToQuery = new Stack<DiagramDevice>(DiagramDevices);
        while (diagramDevicesToQuery.Count > 0)
        {
            var diagramEntity = diagramDevicesToQuery.Pop();

            if (diagramEntity.Owner is null) continue;

            diagramEntity.Owner.InvokeIfRequiredWhenResponseIsReceived();
            if (diagramEntity.Owner.HasNoConnectionFromAnyActiveTalker)
            {
                DevicesUpdated?.Invoke(this,
                    new DevicesUpdatedEventArgs { EntityUpdatesDictionary = new()});
            }
        }
    }

    /// <summary>
    /// False when there are no device entities. Otherwise true if any device reports networking
    /// errors, judged from the side with the larger Error when both dictionaries hold its clock id,
    /// or from the device itself when either dictionary lacks it.
    /// </summary>
    public bool HasNetworkingErrors()
    {
        if (_onlineMilanDevicesService.DeviceEntities is null)
        {
            return default;
        }

        return _onlineMilanDevicesService.DeviceEntities.GetAllDevices().Any(o =>
        {
            if (!PrimaryDiagramDevices.TryGetValue(o.Clock.Id,
                    out var primaryDevice)) return o.HasNetworkingErrors;
            if (!SecondaryDiagramDevices.TryGetValue(o.Clock.Id,
                    out var secondaryDevice)) return o.HasNetworkingErrors;

            // Example: if the primary Error is greater, the primary entry decides; with equal
            // errors the secondary entry decides.
            var diagramDevice = primaryDevice.Error > secondaryDevice.Error
                ? primaryDevice
                : secondaryDevice;
            return diagramDevice.HasNetworkingErrors;
        });
    }

    #endregion

    #region Properties

    /// <summary>
    /// Rebuilds the whole diagram on every access. The steps are: trim the dictionaries, build one
    /// device per entity, link talkers to listeners, seed the dictionaries when empty, copy
    /// neighbors, trim again, raise SourceName, and queue topology generation from two chosen root
    /// devices.
    /// </summary>
    public IReadOnlyList<DiagramDevice> DiagramDevices
    {
        get
        {
            // A fresh empty list is returned and nothing else happens when there are no device
            // entities.
            if (_onlineMilanDevicesService.DeviceEntities is null) return new List<DiagramDevice>();

            #region PreprocessingDiagramDevices

            // A local function defined after the return statement; C# allows calling it before its
            // declaration.
            PreprocessingDiagramDevices();

            #endregion

            #region *** GenerateDiagramDevice ***

            // Generate DiagramDevice objects from our collected information
            static DiagramDevice GenerateDiagramDevice(IDevice device, ushort avbInterfaceIndex)
            {
                // Sets an info icon on every talker stream of the device's subsequent entities,
                // according to the dynamic state matched from its key. Entries whose match is not
                // a DynamicState are skipped.
                foreach (var talker in device.GetSubsequentEntities().SelectMany(o => o.TalkerStreamsDictionary))
                {
                    if (talker.Key.BitWiseMatch(new ElementCustomAttribute()) is not DynamicState state) continue;
                    switch (state)
                    {
                        case DynamicState.Inappropriate:
                        {
                            // A null InappropriateState becomes an empty flag set, which has no
                            // NotRegistered flag, so that stream keeps its icon and is skipped.
                            var inappropriateReasons = (talker.Value.InappropriateState ?? default);
                            // Only streams with NotRegistered get an inappropriate icon; each
                            // other reason flag is then read into the connection description.
                            if (!inappropriateReasons.HasFlag(InappropriateReasons.NotRegistered))
                                continue;

                            // The Check result of this timing description becomes one argument of
                            // the inappropriate connection below.
                            var struct2 = new TimingAndSynchronization(device.IsMilan,
                                inappropriateReasons.HasFlag(InappropriateReasons.NotMasterGmCapable),
                                inappropriateReasons.HasFlag(InappropriateReasons.NotSyncGmCapable),
                                inappropriateReasons.HasFlag(InappropriateReasons.NotObservedCorrect),
                                inappropriateReasons.HasFlag(InappropriateReasons.IncompatibleMediaClock)
                                    ? IncompatibleVersion.IncompatibleMediaClock
                                    : default(IncompatibleVersion?),
                                inappropriateReasons.HasFlag(InappropriateReasons.IncompatibleAvtpVersion)
                                    ? IncompatibleVersion.IncompatibleAvtpVersion
                                    : default(IncompatibleVersion?));
                            var inappropriateConnection = new InappropriateConnection(
                                inappropriateReasons.HasFlag(InappropriateReasons.NoBandwidth),
                                inappropriateReasons.HasFlag(InappropriateReasons.NotFoundNoRoute),
                                inappropriateReasons.HasFlag(InappropriateReasons.DestinationAddressInvalid),
                                inappropriateReasons.HasFlag(InappropriateReasons.NotSupported),
                                inappropriateReasons.HasFlag(InappropriateReasons.IncompatibleStreamFormat),
                                struct2.Check(),
                                inappropriateReasons.HasFlag(InappropriateReasons.FormatIsZero)
                                    ? FormatState.FormatIsZero
                                    : default(FormatState?),
                                inappropriateReasons.HasFlag(InappropriateReasons.UnexpectedConnectionCount)
                                    ? UnexpectedConnectionCount.UnexpectedConnectionCount
                                    : default(UnexpectedConnectionCount?),
                                inappropriateReasons.HasFlag(InappropriateReasons.NotValidated)
                                    ? NotValidated.NotValidated
                                    : default(NotValidated?));
                            // Validated or Milan entities get a tooltip list holding a single
                            // null. Others get one text per RejectionCodes value. Enum.GetValues
                            // returns only declared members, so the throwing arm is reached only
                            // when a declared member has no text here.
                            talker.Value.SetInfoIcon(inappropriateConnection.Check(), null,
                                inappropriateConnection.GenerateTooltip(
                                    inappropriateConnection.IsValidatedEntity || inappropriateConnection.IsMilanEntity
                                        ? new List<string?> { null }
                                        : Enum.GetValues(typeof(RejectionCodes)).OfType<RejectionCodes?>()
                                            .Select(o => o switch
                                            {
                                                RejectionCodes.Success => "Success",
                                                RejectionCodes.Version1 => "Version 1 (unlikely to see)",
                                                RejectionCodes.Version2 => "Version 2 (unlikely to see)",
                                                RejectionCodes.LinkUnavailable => "Link unavailable",
                                                RejectionCodes.NoBandwidth => "No bandwidth",
                                                RejectionCodes.ExclusiveUse => "Exclusive use",
                                                RejectionCodes.FastConnect => "Fast connect",
                                                RejectionCodes.BadPriority => "Bad priority",
                                                RejectionCodes.TimeoutLegacy => "Timeout linked to legacy bridges",
                                                RejectionCodes.BadSrp => "Bad SRP",
                                                RejectionCodes.NotFoundNoRoute => "Not found (no route)",
                                                RejectionCodes.NotFoundDestination => "Not found (destination)",
                                                RejectionCodes.DestinationAddressInvalid => "Destination address invalid",
                                                RejectionCodes.TimeoutTalker => "Timeout (talker)",
                                                RejectionCodes.TimeoutListener => "Timeout (listener)",
                                                RejectionCodes.FailedTalker => "Failed (talker)",
                                                RejectionCodes.FailedListener => "Failed (listener)",
                                                RejectionCodes.StaleReservations => "Stale reservations",
                                                RejectionCodes.NotSupported => "Not supported",
                                                RejectionCodes.IncompatibleStreamFormat => "Incompatible stream format",
                                                RejectionCodes.IncompatibleFormats =>
                                                    "Incompatible formats (both identified and user-specific)",
                                                RejectionCodes.NotMasterGmCapable => "Not master GM capable",
                                                RejectionCodes.NotSyncGmCapable => "Not sync GM capable",
                                                RejectionCodes.NotObservedCorrect => "Not observed correct",
                                                RejectionCodes.IncompatibleMediaClock => "Incompatible media clock",
                                                RejectionCodes.IncompatibleAvtpVersion => "Incompatible AVTP version",
                                                RejectionCodes.FormatIsZero => "Format is zero",
                                                RejectionCodes.UnexpectedConnectionCount => "Unexpected connection count",
                                                RejectionCodes.NotValidated => "Not validated",
                                                _ => throw new ArgumentOutOfRangeException(nameof(o), o, null)
                                            }).Cast<string?>().ToList()));
                            break;
                        }
                        case DynamicState.Attention:
                        {
                            // A null AttentionState becomes an empty flag set. The stream is
                            // skipped unless at least one of the three handled attention flags is
                            // set.
                            var attentionReasons = (talker.Value.AttentionState ?? default);
                            if (!attentionReasons.HasFlag(AttentionReasons.RtagUnhandled) &&
                                !attentionReasons.HasFlag(AttentionReasons.AcmpTimeout) &&
                                !attentionReasons.HasFlag(AttentionReasons.MvrpSrpEmptyOrUnknown)) continue;
                            var attentionConnection = new AttentionConnection(
                                attentionReasons.HasFlag(AttentionReasons.RtagUnhandled),
                                attentionReasons.HasFlag(AttentionReasons.AcmpTimeout),
                                attentionReasons.HasFlag(AttentionReasons.MvrpSrpEmptyOrUnknown));
                            talker.Value.SetInfoIcon(attentionConnection.Check(), null,
                                attentionConnection.GenerateTooltip(new List<string?> { null }));
                            break;
                        }
                        // Appropriate streams, and any other state, get the icon from the stream's
                        // own Check with no tooltip.
                        case DynamicState.Appropriate:
                        default:
                            talker.Value.SetInfoIcon(talker.Value.Check(), null, null);
                            break;
                    }
                }

                // Runs the owner's pending response handling before the owner's connection flags
                // are read for the constructor below.
                device.Owner?.InvokeIfRequiredWhenResponseIsReceived();

                var virtualAddress = device.Name.Contains("PPM");
                // The first argument is true only for a listener that is not Milan; the Id is
                // taken from the device's clock.
                DiagramEntity diagramDevice = new DiagramDevice(
                    device is { IsMilan: false, IsListener: true },
                    virtualAddress,
                    device.Owner.ThereIsConnectionFromActiveTalker,
                    device.Owner.HasNoConnectionFromAnyActiveTalker,
                    device,
                    avbInterfaceIndex)
                {
                    Id = device.Clock.Id
                };

                return (diagramDevice as DiagramDevice)!;
            }

            #endregion

            #region *** GenerateTopology ***

            // Every device is generated with interface index 0.
            var deviceList = _onlineMilanDevicesService.DeviceEntities.GetAllDevices()
                .Select(device => GenerateDiagramDevice(device, default))
                .ToList();

            // Links a diagram device's talker to listener entities for the given clock ids. It
            // then queues the same step on the UI thread for each talker found through
            // conformance, which builds the tree one level per queued call.
            void GenerateTopology(IReadOnlyList<ClockId> clockIds, DiagramEntity diagramEntity, ushort avbInterfaceIndex)
            {
                if (diagramEntity is not DiagramDevice diagramDevice) return;
                if (diagramDevice.Talker.ListenerStreams is null) return;
                // Guards against loops. Example: AsPath [A] for device A gives a count of 1, so
                // the call goes on and AsPath becomes [A,A]. The next call on A counts 2 and
                // returns.
                if (diagramDevice.Talker.AsPath.Count(listener => listener.Equals(diagramDevice.Clock!.Id)) > 1)
                    return;

                var items = new List<(DiagramConnection, DiagramListener)>();

                // The device's own clock is appended to the talker's path before the listeners are
                // created, so each of them receives the extended path.
                var asPathList = diagramDevice.Talker.AsPath.ToList();
                asPathList.Add(diagramDevice.Clock!.Id);
                diagramDevice.Talker.AsPath = asPathList;
                // Any clock id whose listener device or talker device cannot be found yields null,
                // and that id is dropped by the Where below.
                diagramDevice.Talker.ListenerStreams = clockIds.Select(id =>
                {
                    if (_deviceSystemService!.TryGetDevice(id, out var device1) is false) return null!;
                    if (device1 is null) return null!;
                    if (_deviceSystemService.TryGetDevice(diagramDevice.Talker.Device!.Clock.Id,
                            out var talkerDevice) is false) return null!;
                    if (talkerDevice is null) return null!;
                    // The listener's conformance, checked against this id, is turned into the ACMP
                    // response that the talker device reports for the listener.
                    var response = talkerDevice.CheckAcmpResponse(device1.CheckConformance(connectedToTalkerWithId: id));
                    var entity = new DiagramListener(diagramDevice.Talker.MediaType, device1, avbInterfaceIndex,
                        response?.ToList(), diagramDevice.Talker,
                        _deviceSystemService)
                    {
                        AsPath = asPathList,
                        PtpAcceptable = false,
                        PtpGrandMaster = false,
                    };
                    try
                    {
                        // Writes each byte of every ClockIdentity on the path as a decimal number,
                        // joins them with '.', and encodes the result as ASCII. Example: bytes
                        // [1,2] then [3] give "1.2.3".
                        var path = Encoding.ASCII.GetBytes(string.Join('.', diagramDevice.Talker.AsPath
                            .Select(o => o.ClockIdentity.ToByteArray())
                            .SelectMany(o => o).Select(o => (int)o)));
                        // Appends '.' and the last character of the listener id's ClockIdentity
                        // string.
                        path =
                            path.Concat(Encoding.ASCII.GetBytes('.' + id.ClockIdentity.ToString()
                                .AsSpan(id.ClockIdentity.ToString().Length - 1).ToString())).ToArray();
                        // Any exception from the connectivity check or the stream scan below is
                        // logged, and the listener is still returned.
                        _onlineMilanDevicesService.DeviceEntities.AssertConnectivityState(id, path,
                            diagramDevice.Talker.MediaType);
                        // The outer Values sequence is not used inside the lambda, so each
                        // listener stream set is examined once per value in Values. Example: with
                        // three values, a matching stream can be added three times.
                        foreach (var item in _deviceSystemService.Values.SelectMany(v =>
                                     entity.Listener.DynamicsEntitiesDictionary.SelectMany(w => w.Value)))
                        {
                            // A stream matches when its stream-group-level entity id equals that
                            // of the listener id.
                            var listenerStream = item.ConnectedListeners.FirstOrDefault(
                                o => o.GetGetStreamGroupLevelEntityId() == id.GetGetStreamGroupLevelEntityId());
                            if (listenerStream is null) continue;
                            items.Add((diagramDevice.Talker, listenerStream));
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e, e.Message);
                    }

                    // The listener's device takes the identity match, version match and
                    // interconnected error flags of the talker side. talkerDevice here is the one
                    // looked up earlier in this lambda.
                    entity.Device!.IsIdentityMatch = diagramDevice.Talker.Device!.IsIdentityMatch;
                    entity.Device.IsVersionMatch = diagramDevice.Talker.Device.IsVersionMatch;
                    entity.Device.HasInterconnectedNetworkError = talkerDevice.HasInterconnectedNetworkError;
                    SetErrorCounter(entity, diagramDevice.Talker.Device.Error);
                    // Passes null, so online state is reassigned to itself rather than stamped.
                    SetOnlineLinkState(entity, default);
                    return (DiagramEntity)entity;
                }).Where(entity => entity is not null).ToList();

                (DiagramConnection, DiagramListener)? tuple = default;
                // Only the first connection qualifies: its talker's clock must be on this device's
                // path and its listener's Clock must equal this device's Clock. The device then
                // takes that listener's device and streams, and a path built from the connection's
                // listener streams.
                foreach (var item in items.Where(item => diagramDevice.AsPath.Contains(item.Item1.Device!.Clock.Id))
                             .Where(item => item.Item2.Device?.Clock == diagramDevice.Clock))
                {
                    tuple = item;
                    diagramDevice.Device = item.Item2.Device;
                    diagramDevice.ListenerStreams = item.Item2.ListenerStreams;
                    diagramDevice.AsPath = item.Item1.ListenerStreams?.SelectMany(o => o.AsPath).ToList();
                    break;
                }

                // The adopted device's error is reset to Error0 and its owner's pending response
                // handling runs.
                if (tuple is { } t)
                {
                    var device = t.Item2.Device;
                    if (device != null)
                    {
                        device.Error = DiagramError.Error0;
                        device.Owner?.InvokeIfRequiredWhenResponseIsReceived();
                    }
                }

                // The next level is made of talker ids from this device's conformance that are not
                // already on its path, so the recursion does not go back up the path.
                clockIds = (diagramDevice.Device!.CheckConformance() ?? Enumerable.Empty<ConnectedTalkerObject>())
                    .Where(item => !diagramDevice.AsPath.Contains(item.TalkerAcms))
                    .Select(item => item.TalkerAcms).ToList();

                // For each talker id that matches a device in deviceList, gives it a new talker
                // whose path is this path plus its own clock, and queues GenerateTopology for it
                // on the UI thread.
                foreach (var item in clockIds)
                {
                    if (deviceList.FirstOrDefault(item1 => item1.Clock?.Id.Equals(item) ?? default) is
                        not DiagramDevice device1) continue;

                    var toList = (diagramDevice.AsPath ?? new List<ClockId>()).ToList();
                    toList.Add(device1.Clock!.Id);

                    var response = device1.Device?.CheckAcmpResponse(diagramDevice.Device!.CheckConformance());

                    device1.Talker = new DiagramTalker(device1.IsMilan, device1.Device, avbInterfaceIndex,
                        response?.ToList(), _deviceSystemService)
                    {
                        AsPath = toList
                    };
                    _dispatcherService.EnqueueOnUiThread(() =>
                    {
                        GenerateTopology
                        (
                            device1.Talker.AsPath
                                .Concat((diagramDevice.Device?.CheckConformance() ?? Enumerable.Empty<ConnectedTalkerObject>())
                                    .Select(o => o.TalkerAcms)).ToList(), device1,
                            avbInterfaceIndex
                        );
                    });
                }
            }

            // Seeds talkers for each device in list order. Each device considers the earlier
            // devices that list it as a talker in their conformance.
            for (var j = 0; j < deviceList.Count; j++)
            {
                var diagramDevice = deviceList[j];
                ushort avbInterfaceIndex = default;
                // Takes the first j devices. Example: with 4 devices and j = 1, ..^3 leaves only
                // the first device; with j = 0 the array is empty.
                var reverseDevices =
                    deviceList.ToArray()[..^(deviceList.Count - j == 0 ? 1 : deviceList.Count - j)];
                var clockIds = (diagramDevice.Device!.CheckConformance() ?? Enumerable.Empty<ConnectedTalkerObject>())
                    .Select(item => item.TalkerAcms)
                    .ToList();
                // Earlier devices whose conformance names this device's clock as a talker.
                var listeners = (reverseDevices.Where(item =>
                    item.Device!.CheckConformance()?.Select(o => o.TalkerAcms).ToList().Exists(
                        item1 => item1.Equals(diagramDevice.Clock!.Id)) ?? default) ?? Enumerable.Empty<DiagramDevice>()).ToList();
                // The concatenated and de-duplicated set is just clockIds, so this drops listeners
                // whose clock is already a talker id. Example: clockIds [B] and listeners [B,C]
                // keep only C, and clockIds becomes [B,C].
                listeners = listeners.Where(o =>
                    !clockIds.Concat(clockIds.Where(listeners.Select(item => item.Clock!.Id).Contains))
                        .Distinct().Contains(o.Clock!.Id)).ToList();
                clockIds = clockIds.Concat(listeners.Select(item => item.Clock!.Id)).ToList();

                // The talker is created on first use and throws InvalidOperationException when its
                // device is not found; its path is reset to the device's own clock on every pass.
                // Each id that matches a device queues a GenerateTopology call with interface
                // index 0.
                foreach (var item in clockIds)
                {
                    (deviceList[j].Talker ??= new DiagramTalker(!diagramDevice.IsMilan,
                        _deviceSystemService!.TryGetDevice(diagramDevice.Clock!.Id,
                            out var talkerDevice) is true
                            ? talkerDevice!
                            : throw new InvalidOperationException(), avbInterfaceIndex, null,
                        _deviceSystemService)).AsPath =
                        new List<ClockId> { deviceList[j].Clock!.Id };
                    if (deviceList.FirstOrDefault(item1 => item1.Clock?.Id.Equals(item) ?? default) is
                        not { } device1) continue;

                    // The foreach gives each iteration its own device1, so each queued call works
                    // on the device found in that iteration.
                    _dispatcherService.EnqueueOnUiThread(() =>
                    {
                        GenerateTopology
                        (
                            new[] { device1.Clock!.Id }.ToList(), device1,
                            avbInterfaceIndex
                        );
                    });
                }
            }

            // When the primary dictionary starts empty, every device is seeded once per clock id.
            // Otherwise nothing is.
            var seedDiagramDevices = !PrimaryDiagramDevices.Any();
            // Where is evaluated lazily, so ContainsKey sees the entries added by earlier
            // iterations, and a second device with the same clock id is skipped instead of
            // throwing on Add.
            foreach (var primaryDevice in deviceList.Where(o => seedDiagramDevices && !PrimaryDiagramDevices.ContainsKey(o.Clock!.Id)))
            {
                // The primary entry is the generated device when its IDevice is found and online.
                // Otherwise it is the first device in the flattened diagram with an equal Clock,
                // or else a new device built from the owner's connection flags.
                PrimaryDiagramDevices.Add(primaryDevice.Clock!.Id,
                    _deviceSystemService!.TryGetDevice(primaryDevice.Clock!.Id,
                        out var virtualDevice) is true &&
                    virtualDevice!.IsOnline
                        ? primaryDevice
                        : deviceList.Concat(
                                deviceList.Select(d => d.Flatten())
                                    .SelectMany(o => o.ListenerStreams.Concat(o.TalkerStreams))
                                    .Where(o => o is not null)
                                    .Select(o => (o as DiagramListener)?.Device ??
                                                 (o as DiagramTalker)?.Device))
                            .Where(o => o is not null)
                            .FirstOrDefault(o => o!.Clock!.Equals(primaryDevice.Clock)) ??
                        new DiagramDevice(false, false,
                            primaryDevice.Owner is { ThereIsConnectionFromActiveTalker: false },
                            primaryDevice.Owner is { HasNoConnectionFromAnyActiveTalker: false } ||
                            !primaryDevice.Owner.HasNoConnectionFromAnyActiveTalker, primaryDevice.Device,
                            default));
                // The secondary entry is always a new device that shares the clock and has
                // NetworkInterfaceIndex 0.
                SecondaryDiagramDevices.Add(primaryDevice.Clock!.Id, new DiagramDevice(default, default,
                    primaryDevice.Owner is {ThereIsConnectionFromActiveTalker: false},
                    primaryDevice.Owner is {HasNoConnectionFromAnyActiveTalker: false} ||
                    !primaryDevice.Owner.HasNoConnectionFromAnyActiveTalker, primaryDevice.Device,
                    default) { Clock = primaryDevice.Clock, NetworkInterfaceIndex = 0 });

                // Other devices sharing the seeded device's clock are removed from the list this
                // getter returns.
                deviceList = deviceList.Where(o => ReferenceEquals(o, primaryDevice) || o.Clock != primaryDevice.Clock).ToList();
                foreach (var device in deviceList.Where(o => !ReferenceEquals(o, primaryDevice) && o.Clock == primaryDevice.Clock))
                {
                    deviceList.Remove(device);
                }
            }

            // Set neighbors for known device(s)
            foreach (var primaryDevice in deviceList)
            {
                // Only devices that have a primary entry get their neighbors copied; the loop
                // below does the same for the secondary dictionary.
                if (!PrimaryDiagramDevices.TryGetValue(primaryDevice.Clock!.Id, out var primaryDiagramDevice)) continue;

                primaryDiagramDevice.SetNeighbors(primaryDevice.Neighbors);
            }

            // Set neighbors for known device(s)
            foreach (var secondaryDevice in deviceList)
            {
                if (!SecondaryDiagramDevices.TryGetValue(secondaryDevice.Clock!.Id,
                        out var secondaryDiagramDevice)) continue;

                secondaryDiagramDevice.SetNeighbors(secondaryDevice.Neighbors);
            }

            // Example: three primary entries against two secondary entries return here, which
            // skips trimming, notifications and the queued topology roots.
            if (!PrimaryDiagramDevices.Any()
                || PrimaryDiagramDevices.Count != SecondaryDiagramDevices.Count)
            {
                return deviceList;
            }

            // Keeps only the entries whose device's Clock matches a device still in deviceList;
            // the secondary dictionary is trimmed the same way below.
            PrimaryDiagramDevices = PrimaryDiagramDevices.Where(o =>
                    PrimaryDiagramDevices.Where(w => deviceList.Exists(o1 => o1.Clock == w.Value.Clock))
                        .Contains(o))
                .ToDictionary(o => o.Key, o => o.Value);
            SecondaryDiagramDevices = SecondaryDiagramDevices.Where(o =>
                    SecondaryDiagramDevices.Where(w => deviceList.Exists(o1 => o1.Clock == w.Value.Clock))
                        .Contains(o))
                .ToDictionary(o => o.Key, o => o.Value);

            // Runs each owner's pending response handling and raises SourceName four times per
            // entry. Example: three entries in each dictionary give 24 events.
            PrimaryDiagramDevices.Select(item => item.Value)
                .Concat(SecondaryDiagramDevices.Select(item => item.Value))
                .ToList().ForEach(item =>
                {
                    item.Owner?.InvokeIfRequiredWhenResponseIsReceived();
                    SourceName?.Invoke(this, new PropertyChangedEventArgs(nameof(DiagramEntity.IsTalkerError)));
                    SourceName?.Invoke(this, new PropertyChangedEventArgs(nameof(DiagramEntity.IsListenerError)));
                    SourceName?.Invoke(this, new PropertyChangedEventArgs(nameof(DiagramDevice.IsPtpAcceptable)));
                    SourceName?.Invoke(this, new PropertyChangedEventArgs(nameof(DiagramDevice.IsPtpGrandLeader)));
                });

            // Picks the first primary pair that is itself contained, by KeyValuePair equality,
            // among the secondary pairs whose Error exceeds its own. When none qualifies, .Value
            // of the default pair is null.
            var list = PrimaryDiagramDevices.FirstOrDefault(o =>
                    SecondaryDiagramDevices.Where(w => w.Value.Error > o.Value.Error)
                        .Contains(o))
                .Value;
            // The secondary device with the lowest Error, or null when the dictionary is empty.
            var list1 = SecondaryDiagramDevices.OrderBy(o => o.Value.Error).Select(o => o.Value)
                .FirstOrDefault();
            // Falls back to that secondary device, or to a blank device, so list is never null
            // below.
            list ??= list1 ?? new DiagramDevice(default, default, default, default, default, default);

            // The same predicate as above finds the primary device, and it takes the Error of the
            // lowest-error secondary device.
            if (list1 is not null)
            {
                var faultyPrimaryDevice = PrimaryDiagramDevices.FirstOrDefault(o =>
                    SecondaryDiagramDevices.Where(w => w.Value.Error > o.Value.Error)
                        .Contains(o)).Value;
                if (faultyPrimaryDevice is not null)
                {
                    faultyPrimaryDevice.Error = list1.Error;
                }
            }

            // Only when the secondary dictionary is empty, a device is built that copies list's
            // clock, interface index, PTP fields and error flag.
            list1 ??= new DiagramDevice(list.Name.Contains("PPM"),
                default, default, default,
                _deviceSystemService!.TryGetDevice(list.Clock!.Id, out var listDevice) ? listDevice : default, default)
            {
                Clock = list.Clock,
                NetworkInterfaceIndex = list.NetworkInterfaceIndex,
                IsPtpAcceptable = list.IsPtpAcceptable,
                IsPtpGrandLeader = list.IsPtpGrandLeader,
                HasInterconnectedNetworkError = list.HasInterconnectedNetworkError,
                PtpPriority1 = list.PtpPriority1,
                PtpPriority2 = list.PtpPriority2
            };

            // The two roots from which topology generation and path assignment are queued.
            DiagramEntity[] list2 = { list, list1 };
            foreach (var value in list2)
            {
                _dispatcherService.EnqueueOnUiThread(() =>
                {
                    // Each root is expanded with its own NetworkInterfaceIndex and an empty id
                    // list, so only conformance-found talkers extend the tree.
                    var avbInterfaceIndex = value.NetworkInterfaceIndex;
                    GenerateTopology(new List<ClockId>(), value,
                        avbInterfaceIndex);
                    if (value is not DiagramDevice device)
                    {
                        return;
                    }

                    AssignAsPath(value, new[] { new Tuple<DiagramDevice, List<DiagramEntity>>(device, new List<DiagramEntity>()) });

                    // The queue starts with one tuple whose device is the entity itself, and
                    // nothing is enqueued later. The loop therefore runs once and replaces the
                    // entity's AsPath with a new list of the same ids, since the joined list is
                    // empty.
                    static void AssignAsPath(DiagramEntity entity, IEnumerable<Tuple<DiagramDevice, List<DiagramEntity>>> asPath)
                    {
                        var listenersQueue = new Queue<Tuple<DiagramDevice, List<DiagramEntity>>>(asPath);

                        while (listenersQueue.Count > 0)
                        {
                            var tuple = listenersQueue.Dequeue();
                            var diagramEntity = tuple.Item1;
                            var currentAsPath = tuple.Item2;

                            // A tuple for another device is skipped only when the entity's path
                            // holds exactly one id.
                            if (!ReferenceEquals(diagramEntity, entity) && entity.AsPath.Count == 1) continue;
                            entity.AsPath = diagramEntity.AsPath.Concat(currentAsPath.SelectMany(o => o.AsPathHelper)).ToList();
                        }
                    }
                });
            }

            // deviceList is returned straight away; any of the dispatcher work queued above that
            // has not run yet updates its devices later.
            return deviceList;
            #endregion

            #region *** PreprocessingDiagramDevices ***

            // Drops dictionary entries whose clock id is no longer among the current devices, but
            // only when a dictionary holds more entries than there are devices. Example: 5 entries
            // and 4 devices trigger the filter, while 4 entries with one stale id do not.
            void PreprocessingDiagramDevices()
            {
                if (PrimaryDiagramDevices.Count > _onlineMilanDevicesService.DeviceEntities.Count())
                {
                    PrimaryDiagramDevices = PrimaryDiagramDevices.Where(o =>
                            _onlineMilanDevicesService.DeviceEntities.GetAllDevices()
                                .Exists(o1 => o1.Clock.Id.Equals(o.Value.Clock!.Id)))
                        .ToDictionary(o => o.Key, o => o.Value);
                    // The same filter is applied to the backing field as well as to the property.
                    _primaryDiagramDevices = PrimaryDiagramDevices.Where(o =>
                            _onlineMilanDevicesService.DeviceEntities.GetAllDevices()
                                .Exists(o1 => o1.Clock.Id.Equals(o.Value.Clock!.Id)))
                        .ToDictionary(o => o.Key, o => o.Value);
                }

                if (SecondaryDiagramDevices.Count > _onlineMilanDevicesService.DeviceEntities.Count())
                {
                    SecondaryDiagramDevices = SecondaryDiagramDevices.Where(o =>
                            _onlineMilanDevicesService.DeviceEntities.GetAllDevices()
                                .Exists(o1 => o1.Clock.Id.Equals(o.Value.Clock!.Id)))
                        .ToDictionary(o => o.Key, o => o.Value);
                    _secondaryDiagramDevices = SecondaryDiagramDevices.Where(o =>
                            _onlineMilanDevicesService.DeviceEntities.GetAllDevices()
                                .Exists(o1 => o1.Clock.Id.Equals(o.Value.Clock!.Id)))
                        .ToDictionary(o => o.Key, o => o.Value);
                }
            }

            #endregion
        }
    }

    #region *** SelectedErrorType ***

    /// <summary>
    /// The generated property calls the partial OnSelectedErrorTypeChanged hook below after each
    /// change.
    /// </summary>
    [ObservableProperty]
    private ErrorType? _selectedErrorType;

    /// <summary>
    /// Every flag below depends on SelectedErrorType, so each one is announced again on the UI
    /// thread after a change; bindings that are not told would keep old values.
    /// </summary>
    partial void OnSelectedErrorTypeChanged(ErrorType? oldValue, ErrorType? newValue)
    {
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            OnPropertyChanged(nameof(IsErrorStreamIdEnable));
            OnPropertyChanged(nameof(HasListenerUniqueIdError));
            OnPropertyChanged(nameof(HasMacAddressDuplicateError));
            OnPropertyChanged(nameof(HasNetworkError));
            OnPropertyChanged(nameof(HasNoConnectionError));
            OnPropertyChanged(nameof(HasStreamIdError));
            OnPropertyChanged(nameof(HasTimestampNotValidError));
            OnPropertyChanged(nameof(HasNetworkError));
            OnPropertyChanged(nameof(IsNetworkErrorEnable));

            OnPropertyChanged(nameof(HasNoError));
            OnPropertyChanged(nameof(HasEmptySubtypeError));
            OnPropertyChanged(nameof(HasIncorrectControlDataLengthError));
            OnPropertyChanged(nameof(HasIncorrectDataLengthError));
            OnPropertyChanged(nameof(HasInterfaceIndexNotExistingError));
            OnPropertyChanged(nameof(HasListenerIncorrectDestinationMacError));
            OnPropertyChanged(nameof(HasListenerNotSupportedSavError));
            OnPropertyChanged(nameof(HasListenerUnknownCurrentError));
            OnPropertyChanged(nameof(HasMalformedPacketError));
            OnPropertyChanged(nameof(HasMalformedStringError));
            OnPropertyChanged(nameof(HasMalformedTimestampError));
            OnPropertyChanged(nameof(HasMalformedUriError));
            OnPropertyChanged(nameof(HasMalformedUtf8Error));
            OnPropertyChanged(nameof(HasMissingAttributeError));
            OnPropertyChanged(nameof(HasMissingFieldError));
            OnPropertyChanged(nameof(HasMsrpProtocolViolationError));
            OnPropertyChanged(nameof(HasNotSupportedError));
            OnPropertyChanged(nameof(HasNotSupportedSavError));
            OnPropertyChanged(nameof(HasProcessingDeferredError));
            OnPropertyChanged(nameof(HasProtocolViolationError));
            OnPropertyChanged(nameof(HasSequenceNumberMalformedCommandError));
            OnPropertyChanged(nameof(HasSequenceNumberMalformedSubmessageError));
            OnPropertyChanged(nameof(HasSequenceNumberOutOrderCommandError));
            OnPropertyChanged(nameof(HasSequenceNumberOutOrderSubmessageError));
            OnPropertyChanged(nameof(HasStreamDataLengthIncorrectSalError));
            OnPropertyChanged(nameof(HasStreamDataMalformedError));
            OnPropertyChanged(nameof(HasStreamDataMissingError));
            OnPropertyChanged(nameof(HasStreamIdNotCorrectSalError));
            OnPropertyChanged(nameof(HasTalkerStreamDataMalformedSrpError));
            OnPropertyChanged(nameof(HasTalkerStreamDataMissingSrpError));
            OnPropertyChanged(nameof(HasTalkerUnsubscribeError));
            OnPropertyChanged(nameof(HasTalkerUnknownActiveError));
            OnPropertyChanged(nameof(HasTalkerStreamIdNotCorrectSrpError));
            OnPropertyChanged(nameof(HasTalkerStreamIdNotCorrectSalError));
            OnPropertyChanged(nameof(IsErrorEnable));

            OnPropertyChanged(nameof(HasWrongLinkSpeedError));
            OnPropertyChanged(nameof(HasNetworkInterfaceCountMismatchError));
            OnPropertyChanged(nameof(HasClockDomainNotCorrectError));
            OnPropertyChanged(nameof(HasListenerUnknownError));
            OnPropertyChanged(nameof(HasPtpParentNotStableError));
            OnPropertyChanged(nameof(HasPtpRoleMixedError));

            OnPropertyChanged(nameof(HasLinkNotStableError));
            OnPropertyChanged(nameof(HasListenerIncompatibleStreamFormatError));
            OnPropertyChanged(nameof(HasListenerMappingError));
            OnPropertyChanged(nameof(HasListenerTimingAndSynchronizationError));
            OnPropertyChanged(nameof(HasReservationStreamDifferError));
            OnPropertyChanged(nameof(HasTalkerDoesNotSupportSrpError));
            OnPropertyChanged(nameof(HasTalkerIncompatibleStreamFormatError));
            OnPropertyChanged(nameof(HasTalkerTimingAndSynchronizationError));
            OnPropertyChanged(nameof(HasTalkerUnknownFaultyNoPropagatedError));
            OnPropertyChanged(nameof(IsErrorEnable));
        });
    }

    /// <summary>
    /// Each of these flags is true only when SelectedErrorType equals one enum member; a null
    /// selection makes all of them false.
    /// </summary>
    public bool HasNoError => SelectedErrorType == ErrorType.NoError;

    public bool HasEmptySubtypeError => SelectedErrorType == ErrorType.EmptySubtypeError;

    public bool HasIncorrectControlDataLengthError => SelectedErrorType == ErrorType.IncorrectControlDataLengthError;

    public bool HasIncorrectDataLengthError => SelectedErrorType == ErrorType.IncorrectDataLengthError;

    public bool HasInterfaceIndexNotExistingError => SelectedErrorType == ErrorType.InterfaceIndexNotExistingError;

    public bool HasListenerIncorrectDestinationMacError =>
        SelectedErrorType == ErrorType.ListenerIncorrectDestinationMacError;

    public bool HasListenerNotSupportedSavError => SelectedErrorType == ErrorType.ListenerNotSupportedSavError;

    public bool HasListenerUnknownCurrentError => SelectedErrorType == ErrorType.ListenerUnknownCurrentError;

    public bool HasMalformedPacketError => SelectedErrorType == ErrorType.MalformedPacketError;

    public bool HasMalformedStringError => SelectedErrorType == ErrorType.MalformedStringError;

    public bool HasMalformedTimestampError => SelectedErrorType == ErrorType.MalformedTimestampError;

    public bool HasMalformedUriError => SelectedErrorType == ErrorType.MalformedUriError;

    public bool HasMalformedUtf8Error => SelectedErrorType == ErrorType.MalformedUtf8Error;

    public bool HasMissingAttributeError => SelectedErrorType == ErrorType.MissingAttributeError;

    public bool HasMissingFieldError => SelectedErrorType == ErrorType.MissingFieldError;

    public bool HasMsrpProtocolViolationError => SelectedErrorType == ErrorType.MsrpProtocolViolationError;

    public bool HasNotSupportedError => SelectedErrorType == ErrorType.NotSupportedError;

    public bool HasNotSupportedSavError => SelectedErrorType == ErrorType.NotSupportedSavError;

    public bool HasProcessingDeferredError => SelectedErrorType == ErrorType.ProcessingDeferredError;

    public bool HasProtocolViolationError => SelectedErrorType == ErrorType.ProtocolViolationError;

    public bool HasSequenceNumberMalformedCommandError =>
        SelectedErrorType == ErrorType.SequenceNumberMalformedCommandError;

    public bool HasSequenceNumberMalformedSubmessageError =>
        SelectedErrorType == ErrorType.SequenceNumberMalformedSubmessageError;

    public bool HasSequenceNumberOutOrderCommandError => SelectedErrorType == ErrorType.SequenceNumberOutOrderCommandError;

    public bool HasSequenceNumberOutOrderSubmessageError =>
        SelectedErrorType == ErrorType.SequenceNumberOutOrderSubmessageError;

    public bool HasStreamDataLengthIncorrectSalError => SelectedErrorType == ErrorType.StreamDataLengthIncorrectSalError;

    public bool HasStreamDataMalformedError => SelectedErrorType == ErrorType.StreamDataMalformedError;

    public bool HasStreamDataMissingError => SelectedErrorType == ErrorType.StreamDataMissingError;

    public bool HasStreamIdNotCorrectSalError => SelectedErrorType == ErrorType.StreamIdNotCorrectSalError;

    public bool HasTalkerStreamDataMalformedSrpError => SelectedErrorType == ErrorType.TalkerStreamDataMalformedSrpError;

    public bool HasTalkerStreamDataMissingSrpError => SelectedErrorType == ErrorType.TalkerStreamDataMissingSrpError;

    public bool HasTalkerUnsubscribeError => SelectedErrorType == ErrorType.TalkerUnsubscribeError;

    public bool HasTalkerUnknownActiveError => SelectedErrorType == ErrorType.TalkerUnknownActiveError;

    public bool HasTalkerStreamIdNotCorrectSrpError => SelectedErrorType == ErrorType.TalkerStreamIdNotCorrectSrpError;

    public bool HasTalkerStreamIdNotCorrectSalError => SelectedErrorType == ErrorType.TalkerStreamIdNotCorrectSalError;

    /// <summary>
    /// True when any of the listed flags is set, and that includes NoError. The network, stream and
    /// identity flags declared further down are not part of it.
    /// </summary>
    public bool IsErrorEnable =>
        HasNoError ||
        HasEmptySubtypeError ||
        HasIncorrectControlDataLengthError ||
        HasIncorrectDataLengthError ||
        HasInterfaceIndexNotExistingError ||
        HasListenerIncorrectDestinationMacError ||
        HasListenerNotSupportedSavError ||
        HasListenerUnknownCurrentError ||
        HasMalformedPacketError ||
        HasMalformedStringError ||
        HasMalformedTimestampError ||
        HasMalformedUriError ||
        HasMalformedUtf8Error ||
        HasMissingAttributeError ||
        HasMissingFieldError ||
        HasMsrpProtocolViolationError ||
        HasNotSupportedError ||
        HasNotSupportedSavError ||
        HasProcessingDeferredError ||
        HasProtocolViolationError ||
        HasSequenceNumberMalformedCommandError ||
        HasSequenceNumberMalformedSubmessageError ||
        HasSequenceNumberOutOrderCommandError ||
        HasSequenceNumberOutOrderSubmessageError ||
        HasStreamDataLengthIncorrectSalError ||
        HasStreamDataMalformedError ||
        HasStreamDataMissingError ||
        HasStreamIdNotCorrectSalError ||
        HasTalkerStreamDataMalformedSrpError ||
        HasTalkerStreamDataMissingSrpError ||
        HasTalkerUnsubscribeError ||
        HasTalkerUnknownActiveError ||
        HasTalkerStreamIdNotCorrectSrpError ||
        HasTalkerStreamIdNotCorrectSalError;

    public bool HasWrongLinkSpeedError => SelectedErrorType == ErrorType.WrongLinkSpeedError;

    public bool HasNetworkInterfaceCountMismatchError =>
        SelectedErrorType == ErrorType.NetworkInterfaceCountMismatchError;

    public bool HasClockDomainNotCorrectError => SelectedErrorType == ErrorType.ClockDomainNotCorrectError;

    public bool HasListenerUnknownError => SelectedErrorType == ErrorType.ListenerUnknownError;

    public bool HasPtpParentNotStableError => SelectedErrorType == ErrorType.PtpParentNotStableError;

    public bool HasPtpRoleMixedError => SelectedErrorType == ErrorType.PtpRoleMixedError;

    /// <summary>
    /// True for any of the six network error types.
    /// </summary>
    public bool HasNetworkError =>
        HasWrongLinkSpeedError ||
        HasNetworkInterfaceCountMismatchError ||
        HasClockDomainNotCorrectError ||
        HasListenerUnknownError ||
        HasPtpParentNotStableError ||
        HasPtpRoleMixedError;

    /// <summary>
    /// Like HasNetworkError but without ListenerUnknownError. Example: selecting
    /// ListenerUnknownError makes HasNetworkError true and this flag false.
    /// </summary>
    public bool IsNetworkErrorEnable =>
        HasWrongLinkSpeedError ||
        HasNetworkInterfaceCountMismatchError ||
        HasClockDomainNotCorrectError ||
        HasPtpParentNotStableError ||
        HasPtpRoleMixedError;

    /// <summary>
    /// These stream and reservation flags, like the identity flags after them, belong to neither
    /// aggregate.
    /// </summary>
    public bool HasLinkNotStableError => SelectedErrorType == ErrorType.LinkNotStableError;

    public bool HasListenerIncompatibleStreamFormatError =>
        SelectedErrorType == ErrorType.ListenerIncompatibleStreamFormatError;

    public bool HasListenerMappingError => SelectedErrorType == ErrorType.ListenerMappingError;

    public bool HasListenerTimingAndSynchronizationError =>
        SelectedErrorType == ErrorType.ListenerTimingAndSynchronizationError;

    public bool HasReservationStreamDifferError => SelectedErrorType == ErrorType.ReservationStreamDifferError;

    public bool HasTalkerDoesNotSupportSrpError => SelectedErrorType == ErrorType.TalkerDoesNotSupportSrpError;

    public bool HasTalkerIncompatibleStreamFormatError =>
        SelectedErrorType == ErrorType.TalkerIncompatibleStreamFormatError;

    public bool HasTalkerTimingAndSynchronizationError =>
        SelectedErrorType == ErrorType.TalkerTimingAndSynchronizationError;

    public bool HasTalkerUnknownFaultyNoPropagatedError =>
        SelectedErrorType == ErrorType.TalkerUnknownFaultyNoPropagatedError;

    public bool HasStreamIdError => SelectedErrorType == ErrorType.StreamIdError;

    public bool HasListenerUniqueIdError => SelectedErrorType == ErrorType.ListenerUniqueIdError;

    public bool HasMacAddressDuplicateError => SelectedErrorType == ErrorType.MacAddressDuplicateError;

    public bool HasTimestampNotValidError => SelectedErrorType == ErrorType.TimestampNotValidError;

    public bool HasNoConnectionError => SelectedErrorType == ErrorType.NoConnectionError;

    #endregion

    /// <summary>
    /// Raised by the DiagramDevices getter with this service as sender; the event arguments name
    /// DiagramEntity or DiagramDevice properties, not properties of this class.
    /// </summary>
    public event EventHandler<PropertyChangedEventArgs>? SourceName;

    #endregion
}
