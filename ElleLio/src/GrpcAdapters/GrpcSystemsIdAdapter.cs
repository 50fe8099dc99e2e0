/*
 * Connects the system-ID service over gRPC: it streams system-ID change events from the server and
 * sends add, remove, rename and entity-mapping requests. SetChannel builds the shared client that
 * both the stream and every request use, so it must run first. Each request runs through the base
 * class's SafeClientCall. Each streamed event becomes event args holding immutable lists of
 * removed and added IDs.
 */
using Communication.Interfaces;
using Communication.Interfaces.SystemId;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;
using System.Collections.Immutable;

namespace GrpcAdapters;

/// <inheritdoc cref="ISystemsIdAdapter"/>
public class GrpcSystemsIdAdapter : GrpcBaseAdapter<ObserveSystemIdsEvent, AvailableSystemsIdChangedEventArgs>, ISystemsIdAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Stays null until SetChannel runs. Every use dereferences it with !, so calling anything
    /// earlier throws a NullReferenceException.
    /// </summary>
    private SystemIdService.SystemIdServiceClient? _client = null;

    /// <summary>
    /// The observation call ends when the listening is stopped.
    /// </summary>
    protected override AsyncServerStreamingCall<ObserveSystemIdsEvent> CreateEventStream(CancellationToken cancellationToken)
    {
        var client = this._client;
        var request = new ObserveSystemIdsRequest();

        // The cancellation token is the only option passed, with no headers or deadline, so the
        // stream lasts until it is cancelled or the server ends it.
        AsyncServerStreamingCall<ObserveSystemIdsEvent> observationCall = client!.ObserveSystemIds(request, null, null, cancellationToken);

        return observationCall;
    }

    public void SetChannel(GrpcChannel channel)
    {
        // The client is replaced only after the base class's not-running check.
        this.AssertNotRunning();
        this._client = new SystemIdService.SystemIdServiceClient(channel);
    }

    public Task RemoveSystemId(ulong id)
    {
        return this.SafeClientCall(() =>
        {
            var request = new RemoveSystemIdRequest()
            {
                Identifier = id,
            };

            return this._client!.RemoveSystemIdAsync(request).ResponseAsync;
        });
    }

    public Task<AvailableSystemIdDto> AddNewSystemId(string name)
    {
        return this.SafeClientCall(async () =>
        {
            var request = new AddNewSystemIdRequest()
            {
                Name = name
            };

            var response = await this._client!.AddNewSystemIdAsync(request);

            // The returned DTO takes its identifier from the server's response, because the caller
            // supplies only a name.
            return new AvailableSystemIdDto(response.CreatedSystemId.Identifier, response.CreatedSystemId.Name);
        });
    }

    protected override void HandleEvent(ObserveSystemIdsEvent eventArgs)
    {
        // The removed list is passed before the added list, matching the event-args constructor's
        // parameter order.
        this.OnEventReceived(new AvailableSystemsIdChangedEventArgs(
            eventArgs.Removed.Select(systemId => new AvailableSystemIdDto(systemId.Identifier, systemId.Name)).ToImmutableList(),
            eventArgs.Added.Select(systemId => new AvailableSystemIdDto(systemId.Identifier, systemId.Name)).ToImmutableList()));
    }

    public Task<AvailableSystemIdDto> RenameSystemId(ulong id, string name)
    {
        return this.SafeClientCall(async () =>
        {
            var request = new ReplaceSystemIdRequest()
            {
                IdentifierToReplace = id,
                NewName = name,
            };

            var response = await this._client!.ReplaceSystemIdAsync(request);

            // The result is built from the response's replacement entry, not from the id and name
            // arguments.
            return new AvailableSystemIdDto(response.NewStystemID.Identifier, response.NewStystemID.Name);
        });
    }

    public Task UpdateEntityMapping(Dictionary<ulong, AvailableSystemIdDto> systemIdForEntities)
    {
        return this.SafeClientCall(() =>
        {
            var request = new SetSystemIdForEntitiesRequest();
            foreach (var item in systemIdForEntities)
            {
                var (entityId, systemId) = item;
                // Protobuf map Add throws on a duplicate key, but keys from a Dictionary are
                // always unique.
                request.NewSystemIdForEntities.Add(entityId, new SystemID()
                {
                    Identifier = systemId.Id,
                    Name = systemId.Name
                });
            }

            return this._client!.SetSystemIdForEntitiesAsync(request).ResponseAsync;
        });
    }
}
