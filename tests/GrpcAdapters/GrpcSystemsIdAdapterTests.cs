/*
 * Starts a real gRPC server hosting SystemIdService over an in-memory controller double, then
 * connects GrpcSystemsIdAdapter to it through a channel. The test listens on the adapter's
 * observed stream before adding a system. It then checks that the add returns the new system and
 * that the stream carries both the existing system and the new one.
 */
using Communication.Interfaces.SystemId;
using ControllerGrpc.grpc;
using ControllerServiceModel;
using Grpc.Net.Client;
using GrpcAdapters;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.GrpcAdapters;

/// <summary>
/// Device systems: the systems adapter reaches the controller service's SystemIdService over a
/// real channel; the systems present and each new one come back on the observed stream.
/// </summary>
public class GrpcSystemsIdAdapterTests
{
    private sealed class SystemIdControllerDouble : ISystemIdController
    {
        /// <summary>
        /// Starts with system 1, so the stream's initial snapshot has one entry.
        /// </summary>
        private readonly Dictionary<ulong, string> _systems = new() { [1] = "Main" };

        // A copy, as the controller hands out: the snapshot of a new observer may be read while a system is added.
        public IReadOnlyDictionary<ulong, string> Systems => new Dictionary<ulong, string>(_systems);

        public event EventHandler<SystemIdAddedEventArgs>? SystemIDAdded;
        public event EventHandler<SystemIdRemovedEventArgs>? SystemIDRemoved;

        public ulong AddSystem(string name)
        {
            // A new id is one above the highest so far: with only key 1, "FOH" gets id 2.
            var id = _systems.Keys.Max() + 1;
            _systems[id] = name;
            SystemIDAdded?.Invoke(this, new SystemIdAddedEventArgs(id, name));
            return id;
        }

        public void RemoveSystem(ulong systemId)
        {
            _systems.Remove(systemId, out var name);
            SystemIDRemoved?.Invoke(this, new SystemIdRemovedEventArgs(systemId, name!));
        }

        /// <summary>
        /// Neither replacing a system nor assigning systems to entities is called by this test.
        /// </summary>
        public ulong ReplaceSystem(ulong idToReplace, string newName) => throw new NotSupportedException();

        public void SetSystemForEntities(Dictionary<ulong, SystemId> systemPerEntity) => throw new NotSupportedException();
    }

    [Fact]
    public async Task ACreatedSystemIsReturnedAndAnnounced()
    {
        var service = new SystemIdService(new SystemIdControllerDouble());
        // The server hosts the given service instance, so the controller double above is what the
        // adapter reaches.
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<SystemIdService>(), service);
        var adapter = new GrpcSystemsIdAdapter();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
        var announced = new List<AvailableSystemIdDto>();
        var twoAnnounced = new TaskCompletionSource();
        // Events may arrive on another thread, so the list is locked. Two entries are expected:
        // Main from the snapshot and FOH from the add.
        adapter.EventReceived += (_, e) =>
        {
            lock (announced)
            {
                announced.AddRange(e.Available);
                if (announced.Count >= 2) twoAnnounced.TrySetResult();
            }
        };
        // Listening starts before the add and is not awaited, so the stream is open when the new
        // system is announced.
        _ = adapter.StartListening();

        var created = await adapter.AddNewSystemId("FOH");
        // WaitAsync throws a TimeoutException if both announcements have not arrived within 10
        // seconds.
        await twoAnnounced.Task.WaitAsync(TimeSpan.FromSeconds(10));
        adapter.StopListening();

        Assert.Equal(new AvailableSystemIdDto(2, "FOH"), created);
        Assert.Contains(new AvailableSystemIdDto(1, "Main"), announced);
        Assert.Contains(created, announced);
    }
}
