using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.Counters;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using NLog;
using Sentry;

namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    public async Task<Dictionary<ClockId, DiagramDevice>> BuildNetworkDiagramAsync(IEnumerable<IDevice> devices, ushort avbInterfaceIndex)
    {
        foreach (IDevice device in devices)
        {
            DiagramEntity? bridge = BuildDiagramEntity(device, avbInterfaceIndex);

            if (bridge is null)
            {
                continue;
            }

            IAvbInterface avbInterface = device.AvbInterfaces![avbInterfaceIndex];
            DiagramEntity? peer = MapDevices.TryGetValue(avbInterface.ClockIdentity, out DiagramDevice? peerDevice) ? peerDevice as DiagramEntity : null;

            if (peer is null)
            {
                continue;
            }

            List<ClockId> path = _getTraceMaster(
                bridge.InternalSwitchClockId,
                peer.SystemInfo!.Value.InternalSwitchClockId);

            if (path.Count - 2 < 0 || path[^2] != peer.InternalSwitchClockId)
            {
                continue;
            }

            ErrorContext? errorContext = avbInterfaceIndex == 0 ? avbInterface.Errors[0] : avbInterface.Errors[1];

            SetErrorCounters(MapDevices, errorContext.Value);
            SetBandwidth(MapDevices, avbInterfaceIndex);

            bridge.Peer = await BuildDiagramLinkAsync(peer, bridge, avbInterface);
        }

        Dictionary<EntityId, PropagationDelay> propagationDelays = MapDevices.Values.Where(diagramDevice => diagramDevice.DeviceType == EthernetDeviceType.Entity).Cast<DiagramEntity>().ToDictionary(diagramEntity => diagramEntity.Id, diagramEntity => diagramEntity.PropagationDelay);

        _analyticsService.CollectPropagationDelays(propagationDelays);

        return MapDevices;
    }

    private void SetBandwidth(Dictionary<ClockId, DiagramDevice> mapDevices, ushort avbInterfaceIndex)
    {
        // do nothing
        return;
    }

    private void SetErrorCounters(Dictionary<ClockId, DiagramDevice> mapDevices, ErrorContext errorContext)
    {
        var counters = new CountersInfo {Errors = errorContext};

        _analyticsService.CollectErrorCounter(counters);
    }

    private readonly HashSet<ClockId> _traceVisited = new HashSet<ClockId>();

    protected List<ClockId> _getTraceMaster(ClockId fromDevice, ClockId toDevice)
    {
        _traceVisited.Clear();
        return _trace_master(fromDevice, toDevice, true);
    }

    protected List<ClockId> _trace_master(ClockId fromDevice, ClockId toDevice, bool successSearch)
    {
        if (!successSearch)
        {
            return new List<ClockId>
            {
                fromDevice,
                toDevice
            };
        }

        if (fromDevice == toDevice)
        {
            return new List<ClockId> { toDevice };
        }

        _traceVisited.Add(fromDevice);

        List<ClockId> pathTrace = new List<ClockId>();
        List<ClockId>? subPath;

        if (MapDevices[fromDevice]?.PeersConnected != null)
        {
            foreach (DiagramDevice? peer in MapDevices[fromDevice]!.PeersConnected)
            {
                if (_traceVisited.Contains(peer!.ClockIdentity))
                {
                    continue;
                }

                subPath = _trace_master(peer!.ClockIdentity, toDevice, true);
                NLogManager.Logger.Error($"GETTING INSIDE ! {fromDevice}");
                if (subPath is { Count: 0 })
                {
                    NLogManager.Logger.Error($"This is intersting {peer.ClockIdentity} NOTHING AT ALL");
                }
                else
                {
                    NLogManager.Logger.Error($"This is subPath: {peer.ClockIdentity}");

                    foreach (ClockId log in subPath!)
                    {
                        NLogManager.Logger.Error(log);
                    }
                }

                NLogManager.Logger.Error("=========");
                NLogManager.Logger.Error($"Got bridge {peer.ClockIdentity} and peers are ->");
                string temporaryLog = "";

                if (peer.PeersConnected != null)
                {
                    foreach (DiagramDevice peerInside in peer.PeersConnected)
                    {
                        temporaryLog = temporaryLog + $"\t{peerInside.ClockIdentity};";
                    }
                }

                NLogManager.Logger.Error(temporaryLog);
                NLogManager.Logger.Error($"path is {fromDevice}: ");

                foreach (ClockId onePath in pathTrace)
                {
                    NLogManager.Logger.Error($"{onePath} ->");
                }

                NLogManager.Logger.Error($"SubPath contains is  {peer.ClockIdentity} and path -> ");

                foreach (ClockId masterPath in subPath)
                {
                    NLogManager.Logger.Error($"{masterPath}");
                }

                NLogManager.Logger.Error("=======");

                if (subPath!.Count == 0)
                {
                    NLogManager.Logger.Error("OUTPUT EMPTY!");
                    continue;
                }

                if (subPath[0] != toDevice)
                {
                    continue;
                }

                NLogManager.Logger.Error($"===== BEFORE searching {peer.ClockIdentity}, path contains is ");

                foreach (ClockId path in pathTrace)
                {
                    NLogManager.Logger.Error($"-->{path}");
                }

                NLogManager.Logger.Error($"\t sub Path from search: {peer.ClockIdentity}");

                foreach (ClockId subPathTrace in subPath)
                {
                    NLogManager.Logger.Error($"{subPathTrace} ->");
                }

                NLogManager.Logger.Error("======");

                subPath.Reverse();
                NLogManager.Logger.Error("\t\t Reversing and adding from subPath ;");

                foreach (ClockId subpathcr in subPath)
                {
                    NLogManager.Logger.Error($"{subpathcr}");
                }

                pathTrace.Add(fromDevice);
                pathTrace.AddRange(subPath);
                NLogManager.Logger.Error($"\t\t\t ==== AFTER INSERTING OTHER,  path contains is {fromDevice}: \n");

                foreach (ClockId pathCollection in pathTrace)
                {
                    NLogManager.Logger.Error($"{pathCollection}");
                }

                NLogManager.Logger.Trace("END OF SEARCH CYCLE AND RECURSION, lets GO OUT OF {");
                break;
            }

            pathTrace.Reverse();
        }
        #if DEBUG
        NLogManager.Logger.Error("\n\t\tEND RECURSION AND THIS IS RETURNS FOR COMPLETE PATH ");
        string tmp = "";

        foreach (ClockId t in pathTrace)
        {
            tmp = tmp + $"->{t}";
        }

        NLogManager.Logger.Error(tmp);
        #endif

        return pathTrace;
    }
}
