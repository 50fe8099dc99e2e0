/*
 * Reports network access control state for remote talkers and listeners. Each talker or listener
 * returns a state snapshot through GetState, and the handlers copy its keys, connection count,
 * system ACL flags and integrity into protocol buffer messages through the ToProtocolBuffers
 * extensions. The combined call lists every entry with its binding time but leaves the allowed
 * lists empty. The talker and listener calls can filter by primary key and fill the allowed lists,
 * but report a binding time of 0.
 */
using ControllerGrpc.Exceptions;
using ControllerGrpc.Extensions;
using ControllerServiceModel.Datastore;
using Google.Protobuf.Collections;
using Grpc.Core;
using ElleLio.GRPC;
using System.Buffers;
using System.Collections.Immutable;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        /// <summary>
        /// No filter is applied; every remote listener and talker is listed.
        /// </summary>
        public override Task<GetNetworkAccessControlListResponse> GetNetworkAccessControlList(GetNetworkAccessControlListRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Talker and listener details are gathered separately and are assigned to the
                // response only at the end.
                var talkerNetworkAccessControls = new List<TalkerNetworkAccessControlDetails>();
                var listenerNetworkAccessControls = new List<ListenerNetworkAccessControlDetails>();

                foreach (var listener in EntitiesController.RemoteListeners)
                {
                    // GetState is called once per listener, so all fields of one entry come from
                    // the same snapshot.
                    var state = listener.GetState();
                    // The binding time is cast to long for the message field. Adding an empty
                    // RepeatedField through the collection initializer adds nothing, so
                    // AllowedListeners stays empty in this response.
                    listenerNetworkAccessControls.Add(new()
                    {
                        PrimaryKey = state.PrimaryKey.ToProtocolBuffers(),
                        SecondaryKey = state.SecondaryKey.ToProtocolBuffers(),
                        TertiaryKey = state.TertiaryKey.ToProtocolBuffers(),
                        BindedTimeMilliseconds = (long)listener.GetBindingTimeMilliseconds(),
                        State = new()
                        {
                            ConnectionCount = state.ConnectionCount,
                            SystemAcl = new()
                            {
                                Flags = state.SystemAcl.Flags.ToProtocolBuffers(),
                                UnknownFlags = state.SystemAcl.UnknownFlags,
                                Integrity = state.SystemAcl.Integrity.ToProtocolBuffers(),
                            },
                            IsStateChanged = state.IsStateChanged,
                            AllowedListeners = { new RepeatedField<ListenerNetworkAccessControlKeys>() },
                        },
                    });
                }

                foreach (var talker in EntitiesController.RemoteTalkers)
                {
                    var state = talker.GetState();
                    // Talker entries carry the listener fields plus DynamicModelKey and
                    // RedundantOffset; both allowed lists are left empty by adding empty
                    // RepeatedFields.
                    talkerNetworkAccessControls.Add(new()
                    {
                        PrimaryKey = state.PrimaryKey.ToProtocolBuffers(),
                        SecondaryKey = state.SecondaryKey.ToProtocolBuffers(),
                        TertiaryKey = state.TertiaryKey.ToProtocolBuffers(),
                        DynamicModelKey = state.DynamicModelKey.ToProtocolBuffers(),
                        RedundantOffset = state.RedundantOffset,
                        BindedTimeMilliseconds = (long)talker.GetBindingTimeMilliseconds(),
                        State = new()
                        {
                            ConnectionCount = state.ConnectionCount,
                            SystemAcl = new()
                            {
                                Flags = state.SystemAcl.Flags.ToProtocolBuffers(),
                                UnknownFlags = state.SystemAcl.UnknownFlags,
                                Integrity = state.SystemAcl.Integrity.ToProtocolBuffers(),
                            },
                            IsStateChanged = state.IsStateChanged,
                            AllowedListeners = { new RepeatedField<ListenerNetworkAccessControlKeys>() },
                            AllowedTalkers = { new RepeatedField<TalkerNetworkAccessControlKeys>() },
                        },
                    });
                }

                return Task.FromResult(new GetNetworkAccessControlListResponse
                {
                    TalkerNetworkAccessControls = { talkerNetworkAccessControls },
                    ListenerNetworkAccessControls = { listenerNetworkAccessControls },
                });
            });
        }

        public override Task<GetTalkerNetworkAccessControlListResponse> GetTalkerNetworkAccessControlList(GetTalkerNetworkAccessControlListRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                List<TalkerNetworkAccessControlKeyState> talkerNetworkAccessControls = new();
                // A null PrimaryKey means no filter and returns every remote talker; a key that is
                // present but empty returns an empty response without error.
                if (request.PrimaryKey is not null)
                {
                    if (request.PrimaryKey!.Value.Length == 0)
                    {
                        return Task.FromResult(new GetTalkerNetworkAccessControlListResponse());
                    }
                    // The first talker whose PrimaryKey matches byte for byte is taken; the
                    // request key is converted into a new array for each talker compared.
                    TalkerNetworkAccessControlKeyState? accessControlKey = EntitiesController.RemoteTalkers
                        .Where(s => s.PrimaryKey.SequenceEqual(request.PrimaryKey!.Value.ToByteArray()))
                        .Select(s => s.GetState())
                        .FirstOrDefault();
                    // No match gives NotFound: with three talkers and a key that matches none, the
                    // call fails instead of returning an empty list.
                    if (accessControlKey is null)
                    {
                        throw new NotFoundException($"TalkerNetworkAccessControl not found: PrimaryKey={request.PrimaryKey}");
                    }
                    talkerNetworkAccessControls.Add(accessControlKey!);
                }
                else
                {
                    // Without a filter every remote talker's state is added, in the order
                    // RemoteTalkers yields them.
                    var talkerStates = EntitiesController.RemoteTalkers
                        .Select(s => s.GetState());
                    talkerNetworkAccessControls.AddRange(talkerStates);
                }

                var response = new GetTalkerNetworkAccessControlListResponse();
                foreach (var state in talkerNetworkAccessControls)
                {
                    // Binding time is not looked up in this call and is always sent as 0. Unlike
                    // the combined list, AllowedTalkers is filled from the state, each entry with
                    // its primary, secondary and tertiary keys.
                    response.TalkerNetworkAccessControls.Add(new()
                    {
                        PrimaryKey = state.PrimaryKey.ToProtocolBuffers(),
                        SecondaryKey = state.SecondaryKey.ToProtocolBuffers(),
                        TertiaryKey = state.TertiaryKey.ToProtocolBuffers(),
                        DynamicModelKey = state.DynamicModelKey.ToProtocolBuffers(),
                        RedundantOffset = state.RedundantOffset,
                        BindedTimeMilliseconds = 0,
                        State = new()
                        {
                            ConnectionCount = state.ConnectionCount,
                            SystemAcl = new()
                            {
                                Flags = state.SystemAcl.Flags.ToProtocolBuffers(),
                                UnknownFlags = state.SystemAcl.UnknownFlags,
                                Integrity = state.SystemAcl.Integrity.ToProtocolBuffers(),
                            },
                            IsStateChanged = state.IsStateChanged,
                            AllowedListeners = { new RepeatedField<ListenerNetworkAccessControlKeys>() },
                            AllowedTalkers =
                            {
                             state.AllowedTalkers.Select(t=>new TalkerNetworkAccessControlKeys()
                             {
                                 PrimaryKey = t.PrimaryKey.ToProtocolBuffers(),
                                 SecondaryKey = t.SecondaryKey.ToProtocolBuffers(),
                                 TertiaryKey = t.TertiaryKey.ToProtocolBuffers(),
                             })
                            },
                        },
                    });
                }

                return Task.FromResult(response);
            });
        }

        /// <summary>
        /// Mirrors GetTalkerNetworkAccessControlList for remote listeners, filling AllowedListeners
        /// instead of AllowedTalkers and leaving out DynamicModelKey and RedundantOffset.
        /// </summary>
        public override Task<GetListenerNetworkAccessControlListResponse> GetListenerNetworkAccessControlList(GetListenerNetworkAccessControlListRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                List<AccessControlKeyState> listenerNetworkAccessControls = new();
                // Same filter rules: a null key returns all listeners, an empty key an empty
                // response, and a key that matches none gives NotFound.
                if (request.PrimaryKey is not null)
                {
                    if (request.PrimaryKey!.Value.Length == 0)
                    {
                        return Task.FromResult(new GetListenerNetworkAccessControlListResponse());
                    }
                    AccessControlKeyState listenerAccessControlKeyState = EntitiesController.RemoteListeners
                        .Where(s => s.PrimaryKey.SequenceEqual(request.PrimaryKey!.Value.ToByteArray()))
                        .Select(s => s.GetState())
                        .FirstOrDefault()!;
                    if (listenerAccessControlKeyState is null)
                    {
                        throw new NotFoundException($"ListenerNetworkAccessControl not found: PrimaryKey={request.PrimaryKey}");
                    }
                    listenerNetworkAccessControls.Add(listenerAccessControlKeyState);
                }
                else
                {
                    var listenerStates = EntitiesController.RemoteListeners
                        .Select(s => s.GetState());
                    listenerNetworkAccessControls.AddRange(listenerStates);
                }

                var response = new GetListenerNetworkAccessControlListResponse();
                foreach (var state in listenerNetworkAccessControls)
                {
                    // Binding time is always 0 here, as in the talker call; AllowedListeners comes
                    // from the state snapshot with three keys per entry.
                    response.ListenerNetworkAccessControls.Add(new()
                    {
                        PrimaryKey = state.PrimaryKey.ToProtocolBuffers(),
                        SecondaryKey = state.SecondaryKey.ToProtocolBuffers(),
                        TertiaryKey = state.TertiaryKey.ToProtocolBuffers(),
                        BindedTimeMilliseconds = 0,
                        State = new()
                        {
                            ConnectionCount = state.ConnectionCount,
                            SystemAcl = new()
                            {
                                Flags = state.SystemAcl.Flags.ToProtocolBuffers(),
                                UnknownFlags = state.SystemAcl.UnknownFlags,
                                Integrity = state.SystemAcl.Integrity.ToProtocolBuffers(),
                            },
                            IsStateChanged = state.IsStateChanged,
                            AllowedListeners =
                            {
                             state.AllowedListeners.Select(t=>new ListenerNetworkAccessControlKeys()
                             {
                                 PrimaryKey = t.PrimaryKey.ToProtocolBuffers(),
                                 SecondaryKey = t.SecondaryKey.ToProtocolBuffers(),
                                 TertiaryKey = t.TertiaryKey.ToProtocolBuffers(),
                             })
                            },
                        },
                    });
                }
                return Task.FromResult(response);
            });
        }
    }
}
