/*
 * Tracks which network interfaces a controller has selected for slot 0 (primary) and slot 1
 * (secondary), and whether each slot is online. After Start subscribes to the adapter, controller
 * events update the stored ids, interface objects and online flags, then raise InterfaceChanged or
 * InterfaceStatusChanged. The selected ids are stored apart from the interface objects, so an id
 * naming an interface not yet in the list is resolved later, when the interface collection
 * changes. SetNetworkInterfaces only sends ids to the controller; local state changes when the
 * controller reports back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Model.MessageCenter;
using Model.Utils;

namespace Model.NetworkInterfaces;

public class NetworkStateService : INetworkStateService, IStartableService
{
  /// <summary>
  /// Placeholder interface used wherever a slot has no resolvable selection, so the interface
  /// properties are never null.
  /// </summary>
  public static readonly INetworkInterface _notSelectedNetworkInterface;
  private readonly INetworkInterfaceService _networkInterfaceService;
  private readonly IControllerNetworkStateAdapter _networkStateAdapter;
  private readonly IMessageCenterService _messageCenterService;
  /// <summary>
  /// Holds the id exactly as the controller reported it, even when no known interface matches it,
  /// so UpdateSelectedInterfaces can match it later.
  /// </summary>
  private string _primaryInterfaceId;
  private string _secondaryInterfaceId;
  private INetworkInterface _primaryInterface;
  private INetworkInterface _secondaryInterface;
  private bool _isPrimaryInterfaceOnline;
  private bool _isSecondaryInterfaceOnline;

  static NetworkStateService ()
  {
    _notSelectedNetworkInterface = NetworkInterface.NotSelected;
  }

  public NetworkStateService(INetworkInterfaceService networkInterfaceService, IControllerNetworkStateAdapter networkStateAdapter,
    IMessageCenterService messageCenterService)
  {
    _networkInterfaceService = networkInterfaceService;
    _networkStateAdapter = networkStateAdapter;
    _messageCenterService = messageCenterService;
    // Both slots start as the placeholder until the controller reports a selection.
    _primaryInterface = _notSelectedNetworkInterface;
    _secondaryInterface = _notSelectedNetworkInterface;
    _primaryInterfaceId = _notSelectedNetworkInterface.Id;
    _secondaryInterfaceId = _notSelectedNetworkInterface.Id;
    // An interface reported by the controller before it is known is picked up once the list holds it.
    _networkInterfaceService.InterfaceCollectionChanged += (_, args) => NetworkInterfacesChanged_ReceivedData(args);
  }

  public INetworkInterface PrimaryInterface => _primaryInterface;

  public INetworkInterface SecondaryInterface => _secondaryInterface;

  public bool IsPrimaryInterfaceOnline => _isPrimaryInterfaceOnline;

  public bool IsSecondaryInterfaceOnline => _isSecondaryInterfaceOnline;


  public event EventHandler<InterfaceChangedEventArgs> InterfaceChanged;

  public event EventHandler<InterfaceStatusChangedEventArgs> InterfaceStatusChanged;

  public void ControllerEventReceived(object sender, ControllerEventReceivedEventArgs args)
  {
    if (args.ProvidedControllerEventType == ControllerEventType.SelectedInterfaceChanged) {
      SelectedInterfaceChangedEventDto selectedInterfaceChangedEvent = args.ProvidedSelectedInterfaceChanged!;

      if (selectedInterfaceChangedEvent.Index == 0U) {
        _primaryInterfaceId = selectedInterfaceChangedEvent.InterfaceId;
        _primaryInterface = _networkInterfaceService.GetInterfaceById(selectedInterfaceChangedEvent.InterfaceId) ?? _notSelectedNetworkInterface;

        // A message is posted when the id resolved to a real interface, or when the controller
        // explicitly chose the placeholder id. An id not yet in the list posts nothing here;
        // UpdateSelectedInterfaces posts it once the list holds that interface.
        if (!_notSelectedNetworkInterface.Equals((object) _primaryInterface) || _primaryInterfaceId.Equals(_notSelectedNetworkInterface.Id))
          _messageCenterService.AddSelectedNetworkInterfaceMessage(_primaryInterface);
      }
      else if (selectedInterfaceChangedEvent.Index == 1U) {
        _secondaryInterfaceId = selectedInterfaceChangedEvent.InterfaceId;
        _secondaryInterface = _networkInterfaceService.GetInterfaceById(selectedInterfaceChangedEvent.InterfaceId) ?? _notSelectedNetworkInterface;
      }

      // The lookup is repeated without the placeholder fallback, so for an unknown id the event
      // carries null. The event fires for any index, including ones that change no slot.
      InterfaceChanged?.Invoke(this, new InterfaceChangedEventArgs(_networkInterfaceService.GetInterfaceById(selectedInterfaceChangedEvent.InterfaceId), selectedInterfaceChangedEvent.Index));
    }

    // A selection event falls through to this check and returns here.
    if (args.ProvidedControllerEventType != ControllerEventType.OnlineStatusChanged)
      return;
    OnlineStatusChangedEventDto statusChangedEvent = args.ProvidedOnlineStatusChanged!;

    // Indexes other than 0 or 1 change no flag, but the status event below is still raised.
    if (statusChangedEvent.Index == 0U)
      _isPrimaryInterfaceOnline = statusChangedEvent.IsOnline;
    else if (statusChangedEvent.Index == 1U)
      _isSecondaryInterfaceOnline = statusChangedEvent.IsOnline;

    InterfaceStatusChanged?.Invoke(this, new InterfaceStatusChangedEventArgs(statusChangedEvent.Index, statusChangedEvent.IsOnline));
  }

  private void UpdateSelectedInterfaces(IReadOnlyCollection<INetworkInterface> interfaceCollection)
  {
    INetworkInterface primaryNetworkInterface = interfaceCollection.FirstOrDefault(a => a.Id == _primaryInterfaceId);

    // This is a reference comparison. A rebuilt list holding a new object with the same id also
    // counts as a change and raises the event again.
    if (primaryNetworkInterface != null && _primaryInterface != primaryNetworkInterface) {
      _primaryInterface = primaryNetworkInterface;
      InterfaceChanged?.Invoke(this, new InterfaceChangedEventArgs(primaryNetworkInterface, 0U));
      _messageCenterService.AddSelectedNetworkInterfaceMessage(_primaryInterface);
    }

    INetworkInterface secondaryNetworkInterface = interfaceCollection.FirstOrDefault(a => a.Id == _secondaryInterfaceId);

    // Unlike the primary slot, a secondary change posts no message-center message.
    if (secondaryNetworkInterface == null || _secondaryInterface == secondaryNetworkInterface)
      return;
    _secondaryInterface = secondaryNetworkInterface;

    InterfaceChanged?.Invoke(this, new InterfaceChangedEventArgs(secondaryNetworkInterface, 1U));
  }

  public void SetNetworkInterfaces(INetworkInterface primaryInterface, INetworkInterface secondaryInterface)
  {
    // Keys 0 and 1 match the Index values the controller uses in its events.
    _networkStateAdapter.SetInterfaces(new Dictionary<uint, string> {
      {
        0U,
        primaryInterface.Id
      },
      {
        1U,
        secondaryInterface.Id
      }
    });
  }

  public void Start()
  {
    // The handler is attached before listening starts, so the first events are not missed.
    _networkStateAdapter.EventReceived += ControllerEventReceived;
    SafeAdapterStarter.StartListeningAndReportException(_networkStateAdapter);
  }

  public void Stop()
  {
    // Listening stops before the handler is detached, so late events still reach a subscribed
    // handler.
    _networkStateAdapter.StopListening();
    _networkStateAdapter.EventReceived -= ControllerEventReceived;
  }

  private void NetworkInterfacesChanged_ReceivedData(NetworkInterfaceCollectionChangedEventArgs args) =>
      UpdateSelectedInterfaces(args.NewList);
}
