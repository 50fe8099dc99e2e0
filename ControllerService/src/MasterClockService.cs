using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerService;

/// <summary>
/// This class is implementing an algorithm which calculates the clock domains.
/// </summary>
public class MasterClockService
{
    private readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

    private static readonly int _delay = 200; // delay to combine topology requests for a possible PTP protocol change with one recalculation call
    private readonly object _taskLock = new();
    private int _domainIndex;
    private readonly IRedundantAvdeccEntitiesController _deviceProvider;
    private readonly ISystemIdController _systemIdController;
    private readonly Dictionary<ulong, bool> _errorMultipleDomainsPerSystemId = [];
    private uint _recalculateCounter;

    private CancellationTokenSource _cancellationTokenSource = new();
    private Task? _recalculationTask;

    public event EventHandler<MultipleDomainsErrorStateChangedEventArgs>? MultipleDomainsErrorStateChanged;

    /// <summary>
    /// The clock domains are calculated again whenever an entity comes, changes or goes.
    /// </summary>
    public MasterClockService(IRedundantAvdeccEntitiesController deviceProvider, ISystemIdController systemIdController)
    {
        _deviceProvider = deviceProvider;
        _systemIdController = systemIdController;
        _deviceProvider.EntityDiscovered += (_, _) => ScheduleRecalculateClockDomains();
        _deviceProvider.EntityUpdated += OnEntityUpdated;
        _deviceProvider.EntityOffline += (_, _) => ScheduleRecalculateClockDomains();
    }

    /// <summary>
    /// This is a common method to recalculates the current domains instant. May be used for connection attempts by the user.
    /// </summary>
    private void RecalculateClockDomainsInstantly()
    {
        lock (_taskLock)
        {
            // The source is cancelled but not replaced here, so its token stays cancelled until
            // the next scheduled recalculation creates a new one.
            _cancellationTokenSource.Cancel();

            try
            {
                // Waits at most one second for the pending recalculation; a cancelled continuation
                // surfaces as AggregateException, which is swallowed so the instant recalculation
                // always runs.
                _recalculationTask?.Wait(1000);
            }
            catch (AggregateException)
            {
            }

            RecalculateClockDomains(_deviceProvider.GetDiscoveredAvdeccEntities(), null);
        }
    }

    private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
    {
        // Only updates with an empty property name trigger a recalculation.
        if (e.PropertyName == string.Empty)
            ScheduleRecalculateClockDomains();
    }

    private void RecalculateClockDomains(IReadOnlyList<IAvdeccEntity> currentDevices, CancellationToken? cancellationToken)
    {
        // Counted before the cancellation check, so cancelled runs are included too.
        _recalculateCounter++;
        cancellationToken?.ThrowIfCancellationRequested();

        if (currentDevices.Count == 0)
            return;

        var devicesBySystemId = currentDevices
            .GroupBy(device => device.SystemId.SystemId.GetValueOrDefault())
            .ToDictionary(group => group.Key, group => group.ToList());
        // The copy gets an empty list for each known system without devices, so those systems are
        // still evaluated and their error state is reset to false.
        var allDevicesBySystemId = new Dictionary<ulong, List<IAvdeccEntity>>(devicesBySystemId);

        foreach (var systemId in _systemIdController.Systems.Keys)
            allDevicesBySystemId.TryAdd(systemId, []);

        // Shared across all systems of one pass, so the same master id gets the same letter in
        // every system; each pass names its domains from A again.
        Dictionary<ulong, string> indexNamesByEntityId = [];
        _domainIndex = 0;
        Dictionary<ulong, DomainCalculationResult> results = [];
        foreach (var (systemId, devices) in allDevicesBySystemId)
        {
            var result = CalculateDomainsCore(devices, cancellationToken);
            results[systemId] = result;
            LogStatus(systemId, result);
            cancellationToken?.ThrowIfCancellationRequested();
        }

        foreach (var systemId in allDevicesBySystemId.Keys)
        {
            bool multipleDomains;
            // The count of systems that actually have devices is checked, not the number of
            // domains in this system: with devices in only one system, domain names stay empty.
            if (devicesBySystemId.Count <= 1)
                multipleDomains = false;
            else if (results.Values.All(result => result.Domains.Count > 1))
                multipleDomains = true;
            else
                multipleDomains = results.Values.DistinctBy(result => result.Domains.FirstOrDefault().Key).Count() > 1;

            AssignClockDomainStates(systemId, results[systemId], multipleDomains, indexNamesByEntityId);
        }
    }

    /// <summary>
    /// Groups the devices by the entity id of their clock domain master. Devices without a master are collected separately.
    /// </summary>
    private DomainCalculationResult CalculateDomainsCore(IEnumerable<IAvdeccEntity> devices, CancellationToken? cancellationToken = null)
    {
        Dictionary<ulong, List<IAvdeccEntity>> domains = new();
        List<IAvdeccEntity> devicesWithoutDomain = [];

        foreach (var device in devices)
        {
            cancellationToken?.ThrowIfCancellationRequested();

            var masterClockDomainEntityId = GetMasterClockDomainEntityId(device);
            // A missing clock domain 0 or a media clock reference of 0 means the device belongs to
            // no domain.
            if (!masterClockDomainEntityId.HasValue || masterClockDomainEntityId.Value == 0)
                devicesWithoutDomain.Add(device);
            else if (domains.TryGetValue(masterClockDomainEntityId.Value, out var domain))
                domain.Add(device);
            else
            {
                var list = new List<IAvdeccEntity>();
                domains[masterClockDomainEntityId.Value] = list;
                list.Add(device);
            }
        }

        return new DomainCalculationResult(domains, devicesWithoutDomain);
    }

    /// <summary>
    /// Collects all devices and starts a task with a thread delay to run the <c>RecalculateClockDomains</c> method.
    /// All running task are cancelled before starting a new one. This multiplexes multiple calls
    /// which may occur because of multiple 1722.1-topology messages.
    /// </summary>
    private void ScheduleRecalculateClockDomains()
    {
        // The device list is captured before the lock and passed to the delayed task, so the
        // recalculation works on the snapshot from the call that survived cancellation.
        var currentDevices = _deviceProvider.GetDiscoveredAvdeccEntities();

        lock (_taskLock)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = new();

            var ct = _cancellationTokenSource.Token;
            // Each call cancels and disposes the previous token source, so only the last of
            // several calls within 200 ms reaches the recalculation; OnlyOnRanToCompletion skips
            // the continuation when the delay was cancelled.
            _recalculationTask = Task.Delay(_delay, ct).ContinueWith(_ =>
            {
                RecalculateClockDomains(currentDevices, ct);

            }, ct, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current);
        }
    }

    /// <summary>
    /// Collects logger info.
    /// </summary>
    private void LogStatus(ulong entityId, DomainCalculationResult result)
    {
        if (_logger.IsTraceEnabled)
        {
            // Devices without a domain are counted first; domain sizes are then added so the final
            // line shows the total for the system.
            var sizeAll = result.DevicesWithoutDomain.Count;
            var str = $"Domains {result.Domains.Count}, clusters {sizeAll}:{Environment.NewLine}";

            foreach (var domain in result.Domains)
            {
                sizeAll += domain.Value.Count;
                str += $"{NameWithId(domain.Key, domain.Value.Count)} {Environment.NewLine}";
            }

            str += $"{NameWithId(entityId, sizeAll)} {Environment.NewLine}";

            _logger.Trace($"{str}");
        }
    }

    /// <summary>
    /// Collects logger info.
    /// </summary>
    private static string NameWithId(ulong id, int groupSize)
    {
        string str;
        // The lowest bit of the id selects the group wording; an even id with a single device is
        // labelled as having no media relation.
        if ((id & 1) == 0 && groupSize == 1)
            str = $"Clock master group 0x{id:X} (one device without media relation) ({GetAlphabetIndex(1)}1)";
        else if ((id & 1) == 0)
            str = $"Clock master group 0x{id:X} ({GetAlphabetIndex(1)}{groupSize})";
        else
            str = $"Clock master 0x{id:X}";

        return str;
    }

    private void AssignClockDomainStates(ulong systemId, DomainCalculationResult result, bool multipleDomains, Dictionary<ulong, string> indexNamesByEntityId)
    {
        var domains = result.Domains;
        var devicesWithoutDomain = result.DevicesWithoutDomain;

        if (domains.Count > 1)
        {
            // The error is set per system whenever it has more than one domain, independent of the
            // multipleDomains flag used for naming.
            SetErrorMultipleDomains(systemId, true);
            foreach (var domain in domains)
            {
                var domainName = GetDomainIndexNameOrCreateNew(domain.Key, indexNamesByEntityId);
                domain.Value.ForEach(device =>
                {
                    UpdateClockDomainState(device, new ClockDomainState(domainName, GetState(device, domain.Key, domains.Count), IsLockedToMediaStream(device)));
                });
            }
        }
        else
        {
            if (domains.Count == 1)
            {
                var domain = domains.First();
                // A single domain is only named when domains differ between systems; otherwise an
                // empty name is assigned.
                var domainName = multipleDomains ? GetDomainIndexNameOrCreateNew(domain.Key, indexNamesByEntityId) : string.Empty;
                domain.Value.ForEach(device =>
                {
                    UpdateClockDomainState(device, new ClockDomainState(domainName, GetState(device, domain.Key, domains.Count), IsLockedToMediaStream(device)));
                });
            }

            SetErrorMultipleDomains(systemId, false);
        }

        // Devices without a domain always get a default state, which clears any previous name or
        // leader rating.
        devicesWithoutDomain.ForEach(device => UpdateClockDomainState(device, new ClockDomainState()));
    }

    private void UpdateClockDomainState(IAvdeccEntity device, ClockDomainState state)
    {
        _deviceProvider.UpdateClockDomainState(device, state);
    }

    /// <summary>
    /// Get the domain index/domain name from the dictionary by entity id.
    /// A new standard domain name is created by this method, if the id is not already in the index dictionary.
    /// </summary>
    /// <param name="entityId"></param>
    /// <param name="indexNamesByEntityId"></param>
    /// <returns>The stringified domain index</returns>
    private string GetDomainIndexNameOrCreateNew(ulong entityId, Dictionary<ulong, string> indexNamesByEntityId)
    {
        if (indexNamesByEntityId.TryGetValue(entityId, out var name))
            return name;

        name = GetAlphabetIndex(_domainIndex++);
        indexNamesByEntityId[entityId] = name;
        return name;
    }

    private static string GetAlphabetIndex(int index)
    {
        if (index < 26)
            return ((char)('A' + index)).ToString();

        // Spreadsheet-style naming: 25 gives Z, 26 gives AA (index 0 then 0), 27 gives AB, 701
        // gives ZZ.
        return GetAlphabetIndex(index / 26 - 1) + GetAlphabetIndex(index % 26);
    }

    private static ulong? GetMasterClockDomainEntityId(IAvdeccEntity device)
    {
        var clockDomain = device.ClockDomains.FirstOrDefault(domain => domain.Index == 0);
        if (clockDomain is null)
            return null;

        return clockDomain.MediaClockReference;
    }

    private static bool CanBeAClockSource(IAvdeccEntity device)
    {
        var clockDomain = device.ClockDomains.FirstOrDefault(domain => domain.Index == 0);
        var hasInternalClockSource = clockDomain is not null && clockDomain.ClockSources.Any(source => source is InternalClockSource);
        var hasCrfOutputStream = device.OutputStreams.Any(stream => stream.Formats.Any(format => StreamFormatHelper.IsCRFFormat(format)));
        // Both conditions are required: an internal clock source in domain 0 and an output stream
        // offering a CRF format.
        return hasInternalClockSource & hasCrfOutputStream;
    }

    private static bool IsLockedToMediaStream(IAvdeccEntity device)
    {
        // A device counts as locked to a media stream only when none of its input streams offers a
        // CRF format.
        return !device.InputStreams.Any(stream => stream.Formats.Any(format => StreamFormatHelper.IsCRFFormat(format)));
    }

    private static ClockDomainLeaderState GetState(IAvdeccEntity device, ulong? masterClockDomainEntityId, int domainCount)
    {
        if (!CanBeAClockSource(device))
            return ClockDomainLeaderState.CannotBeALeader;

        ClockDomainLeaderState state;
        // Being the master yields one of the leaders only if the system has several domains,
        // otherwise the global leader; other capable devices can be a leader.
        if (device.EntityId == masterClockDomainEntityId)
            state = domainCount > 1 ? ClockDomainLeaderState.IsOneOfALeader : ClockDomainLeaderState.IsGlobalLeader;
        else
            state = ClockDomainLeaderState.CanBeALeader;

        return state;
    }

    private void SetErrorMultipleDomains(ulong systemId, bool error)
    {
        // The event fires only on a change; an unknown system counts as false, so the first false
        // result raises nothing.
        if (_errorMultipleDomainsPerSystemId.GetValueOrDefault(systemId, false) == error)
            return;

        // The system name defaults to an empty string when the system is not registered.
        MultipleDomainsErrorStateChanged?.Invoke(this, new MultipleDomainsErrorStateChangedEventArgs(systemId, _systemIdController.Systems.GetValueOrDefault(systemId, string.Empty), error));
        _errorMultipleDomainsPerSystemId[systemId] = error;
    }

    private record struct DomainCalculationResult(Dictionary<ulong, List<IAvdeccEntity>> Domains, List<IAvdeccEntity> DevicesWithoutDomain);
}
