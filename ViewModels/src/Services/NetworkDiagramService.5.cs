/*
 * Once analytics signals Ready, the primary and secondary diagrams are compared device by device;
 * a mismatch opens a warning dialog, and a match runs PriSecUpdatable and subscribes to both
 * network-diameter change events. Either way, the grandmaster clock ids and the stream connections
 * of both sides are read next, and Ready is subscribed again. While
 * IsPrimaryAndSecondaryConfigurationIdentical is null or false, error-count events are queued, and
 * so are analytics items when both diagram device collections are also null; otherwise they update
 * the diagram entities. _primaryDevicesLatestUpdateEvents, _isRecording and the identical flag are
 * shared by these handlers.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.Counters;
using Model.StreamConnections;
using Model.Utils;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.Network;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// As an async void handler it catches and logs every exception, because nothing awaits it. The
    /// result always lands in IsPrimaryAndSecondaryConfigurationIdentical, and at most one reason
    /// string reaches the dialog.
    /// </summary>
    private async void AnalyticsService_Ready(object sender, ReadyEventArgs e)
    {
      try
      {
        _primaryDevicesLatestUpdateEvents = _primaryDiagramService.GetDiagramDeviceLatestUpdateEvents();
        // Matching device counts is the first test, and the secondary dictionary is fetched again
        // at each use instead of being kept.
        var sameConfig = _primaryDevicesLatestUpdateEvents.Count == _secondaryDiagramService.GetDiagramDeviceLatestUpdateEvents().Count;
        string whyIsSameConfig = $"There are {_primaryDevicesLatestUpdateEvents.Count} PriDevices and {_secondaryDiagramService.GetDiagramDeviceLatestUpdateEvents().Count} SecDevices";
        foreach (KeyValuePair<EntityId, IReadOnlyList<DeviceUpdatedEventArgs>> keyValuePair in _primaryDevicesLatestUpdateEvents)
        {
          // The first event of type Updated on each side holds the device description and
          // interface changes that are compared.
          DeviceUpdatedEventArgs primary = keyValuePair.Value.FirstOrDefault(x => x.UpdatedType == DeviceUpdatedType.Updated);
          // When the counts differ no lookup happens, so this empty array reaches the
          // empty-secondary check on the first device and its message replaces the count message.
          IReadOnlyList<DeviceUpdatedEventArgs> secondary = new DeviceUpdatedEventArgs[] { };
          if (sameConfig)
          {
            // TryGetValue sets secondary to null when the key is missing, which the next check
            // turns into a rejection.
            _secondaryDiagramService.GetDiagramDeviceLatestUpdateEvents().TryGetValue(keyValuePair.Key, out secondary);
          }

          if (secondary == null)
          {
            whyIsSameConfig = $"Cant find Secondary with {keyValuePair.Key.HexString}";
            logger.Error(whyIsSameConfig);
            sameConfig = false;
            break;
          }

          DeviceUpdatedEventArgs secUpdate = secondary.FirstOrDefault(x => x.UpdatedType == DeviceUpdatedType.Updated);
          if (secUpdate == null)
          {
            whyIsSameConfig = $"Secondary {keyValuePair.Key.AltName} is empty";
            logger.Error(whyIsSameConfig);
            sameConfig = false;
            break;
          }

          // Channel counts are compared through null-conditional access, so two null descriptions
          // count as equal. For example, 8 primary channels against 6 secondary channels rejects
          // with that reason.
          if (primary.DeviceDescription?.Channels.Length != secUpdate.DeviceDescription?.Channels.Length)
          {
            whyIsSameConfig = $"There are {primary.DeviceDescription?.Channels.Length} PriChannels and {secUpdate.DeviceDescription?.Channels.Length} SecChannels on {keyValuePair.Key.AltName}";
            sameConfig = false;
            break;
          }

          // A topological change on a primary interface rejects the configuration unless the
          // secondary reports the same value for that interface index.
          foreach (KeyValuePair<uint, IReadOnlyCollection<IPropertyChangedDetails>> changedAvbInterfaceValue in primary.ChangedAvbInterfaceValues)
          {
            if (changedAvbInterfaceValue.Value.Any(y => y.Category == PropertyCategory.Topological))
            {
              secUpdate.ChangedAvbInterfaceValues.TryGetValue(changedAvbInterfaceValue.Key, out var ich);
              // Only the first detail's Value is compared, and the cast requires the collection to
              // be a list.
              var valPri = (changedAvbInterfaceValue.Value as IReadOnlyList<IPropertyChangedDetails>)[0].Value;
              // ich is null when the secondary has no entry for this interface index, which
              // counts as a difference.
              var valSec = (ich as IReadOnlyList<IPropertyChangedDetails>)?[0].Value;
              if (ich != null && Equals(valPri, valSec))
              {
                continue;
              }
              var indexPri = changedAvbInterfaceValue.Key;
              whyIsSameConfig = $"Different Topology on {primary.DeviceDescription.EntityName} in Interface Index {indexPri}: '{valPri}' != '{valSec}'";
              sameConfig = false;
              // This break leaves only the interface loop, so the outer loop goes on to later
              // devices; sameConfig stays false, but a later failed check can replace the reason
              // text.
              break;
            }
          }

          if (sameConfig)
          {
            // Each primary channel's interface index is checked for a change reported only by the
            // secondary, which the topology loop above, walking primary changes, cannot catch.
            for (ushort i = 0; i < primary.DeviceDescription.Channels.Length; i++)
            {
              var avbInterfaceIndex = primary.DeviceDescription.Channels[i].AvbInterfaceIndex;

              if (secUpdate.ChangedAvbInterfaceValues.ContainsKey(avbInterfaceIndex) && !primary.ChangedAvbInterfaceValues.ContainsKey(avbInterfaceIndex))
              {
                whyIsSameConfig = $"AvbInterface change event on {primary.DeviceDescription.EntityName}, not in Primary";
                sameConfig = false;
                break;
              }
            }
            // Carries the channel loop's break out to the device loop.
            if (!sameConfig)
            {
              break;
            }
          }
        }

        // Set before the dialog is shown, because ShowPriSecMismatchDialog only shows it when this
        // flag is false.
        IsPrimaryAndSecondaryConfigurationIdentical = sameConfig;
        if (!sameConfig)
        {
          ShowPriSecMismatchDialog(whyIsSameConfig);
        }
        else
        {
          // The diameter handlers are attached only after this first update finishes, and only for
          // identical configurations.
          await PriSecUpdatable(sameConfig, _primaryDevicesLatestUpdateEvents);
          _analyticsService.PrimaryNetworkDiameterChanged += AnalyticsService_PrimaryNetworkDiameterChanged;
          _analyticsService.SecondaryNetworkDiameterChanged += AnalyticsService_SecondaryNetworkDiameterChanged;
        }

        // Clock ids and streams are read for both outcomes, so the diagram shows them even when
        // the sides differ.
        SetCmlcs();
        SetStreamsAndSecondary();
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "AnalyticsService_Ready Error");
      }
    }

    /// <summary>
    /// It always passes true, so the logged updatable value is always true whatever PriSecUpdatable
    /// does.
    /// </summary>
    private async void AnalyticsService_PrimaryNetworkDiameterChanged(object sender, PropertyChangedEventArgs<Model.Controller.PropagationDelay> e)
    {
      bool sameConfig = true;
      await PriSecUpdatable(sameConfig, _primaryDevicesLatestUpdateEvents);
      logger.Trace("PriSec is Updatable? '{0}' || NewNetPD: '{1}' || e.Old: '{2}', e.New '{3}'", sameConfig, PrimaryNetworkDiameter, e.OldValue, e.NewValue);
    }

    private void AnalyticsService_SecondaryNetworkDiameterChanged(object sender, PropertyChangedEventArgs<Model.Controller.PropagationDelay> e)
    {
      try
      {
        // The cast throws while the flag is still null; the catch below logs it and leaves colors
        // unchanged.
        if ((bool)IsPrimaryAndSecondaryConfigurationIdentical)
        {
          // Each side's switch duration is its diameter plus SwitchDelay. With diameters 100 and
          // 130 and a delay of 20, 120 is less than 150, so every secondary device is marked to
          // show red.
          var sideSwitchDuration = (int)NetworkDiameter + SwitchDelay;
          int secondarySideSwitchDuration = (int)SecondaryNetworkDiameter + SwitchDelay;

          if (sideSwitchDuration < secondarySideSwitchDuration)
          {
            SecDevices.ForEach(f => f.ShowColorsAsRedUntillContainingEntityIsRole = true);
          }
          else
          {
            SecDevices.ForEach(f => f.ShowColorsAsRedUntillContainingEntityIsRole = false);
          }
        }

        logger.Trace("SecNetworkDiameter is '{0}'", SecondaryNetworkDiameter);
      }
      catch (Exception ex)
      {
        logger.Error(ex, "Defining PriSec Colors on SecondaryNetworkDiameterChanged retruned an error");
      }
    }

    private void SetCmlcs()
    {
      try
      {
        // Both ids are cast to ClockId and read through Value, so a missing id throws here,
        // skipping the linked-state updates, and is logged below.
        PrimaryCmlcClockId = (ClockId)_primaryDiagramService.GrandmasterPriority1ClockId;
        // Byte 3 of the clock id bytes is what ConvertFromPtp receives to give the topology.
        PrimaryCmlcClockIdTopology = Topology.ConvertFromPtp(PrimaryCmlcClockId.Value.Bytes[3]);

        SecondaryCmlcClockId = (ClockId)_secondaryDiagramService.GrandmasterPriority1ClockId;
        SecondaryCmlcClockIdTopology = Topology.ConvertFromPtp(SecondaryCmlcClockId.Value.Bytes[3]);

        SetPrimaryCmlcLinkedState();
        SetSecondaryCmlcLinkedState();

        logger.Trace("CmlcSetter says: Pri: {0}, Pri IsLinked: '{1}'", PrimaryCmlcClockId, IsPriCmlcLinked);
        logger.Trace("CmlcSetter says: Sec: {0}, Sec IsLinked: '{1}'", SecondaryCmlcClockId, IsSecCmlcLinked);
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "Error while Setting Cmlcs");
      }
    }

    private async void SetStreamsAndSecondary()
    {
      try
      {
        // A null result becomes an empty immutable list, so the Count calls in the trace below
        // cannot fail; the getter is called a second time for the stored value.
        SecondaryOnlineStreamConnections = _secondaryDiagramService.GetDiagramStreamConnections() == null ?
        System.Collections.Immutable.ImmutableList<OnlineStreamConnection>.Empty :
        _secondaryDiagramService.GetDiagramStreamConnections();

        PrimaryOnlineStreamConnections = _primaryDiagramService.GetDiagramStreamConnections() == null ?
          System.Collections.Immutable.ImmutableList<OnlineStreamConnection>.Empty :
          _primaryDiagramService.GetDiagramStreamConnections();

        logger.Trace("Pri Streams are '{0}' || Secondary Streams are '{1}'", PrimaryOnlineStreamConnections.Count, SecondaryOnlineStreamConnections.Count);
        // Colors are updated from both stream lists before the hub exchange is awaited.
        UpdateStreamColors();
        await CommunicateWithAcquireHub();

        // Ready is subscribed after the streams are read; removing it first keeps a single
        // handler.
        _analyticsService.Ready -= AnalyticsService_Ready;
        _analyticsService.Ready += AnalyticsService_Ready;

        // While recording, the primary diameter is collected straight away from the current
        // primary devices.
        if (_isRecording)
        {
          _analyticsService.CollectPrimaryNetworkDiameter(GetNetworkDiameter(PriDevices));
        }
      }
      catch (Exception e)
      {
        logger.Error(e);
      }
    }

    private void ShowPriSecMismatchDialog(string whyIsSameConfig)
    {
      try
      {
        logger.Info("showing PriSec Mismatch dialog");
        // Nothing is shown when the flag is null; only an explicit false opens the dialog.
        if (IsPrimaryAndSecondaryConfigurationIdentical != null && !(bool)IsPrimaryAndSecondaryConfigurationIdentical)
        {
          _uiDialogService.Show(
              "Primary and Secondary are not Identical",
              string.Format("Only same configuration networks can be compared.\n\nRejected due to {0}.", whyIsSameConfig),
              GenericResultButtons.Ok,
              GenericResultIcon.Warning);
        }
      }
      catch (Exception e)
      {
        logger.Error(e);
      }
    }

    private void RefreshErrorCounterValues()
    {
      // The primary diameter is refreshed here only when not recording, and only after primary
      // events have been loaded; the secondary refresh does not depend on recording.
      if (!_isRecording)
      {
        if (_primaryDevicesLatestUpdateEvents != null)
        {
          _analyticsService.CollectPrimaryNetworkDiameter(GetNetworkDiameter(PriDevices.AsEnumerable()));
        }
      }

      if (_secondaryDevicesLatestUpdateEvents != null)
      {
        _analyticsService.CollectSecondaryNetworkDiameter(GetNetworkDiameter(SecDevices.AsEnumerable()));
      }
    }

    private async void AnalyticsService_AnalyticsItemReceived(object sender, AnalyticsItemEventArgs e)
    {
      try
      {
        logger.Trace("Received {0} to {1}", e.AnalyticsResult.GetType().Name, e.EntityId.AltName);
        // Items are held back only while the configuration is unconfirmed and neither diagram has
        // devices; if either collection exists they are processed at once. With a null queue the
        // item is dropped.
        if ((IsPrimaryAndSecondaryConfigurationIdentical == null || !(bool)IsPrimaryAndSecondaryConfigurationIdentical) && PrimaryDiagramDevices is null && SecondaryDiagramDevices is null)
        {
          _analyticsEventsQueue?.Enqueue(e);
          return;
        }
        await ProcessReceivedMessage(e);
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "AnalyticsService_AnalyticsItemReceived: Error");
        // The exception is rethrown after logging; from an async void method it is raised on the
        // captured synchronization context.
        throw;
      }
    }

    private async void ErrorForEntityChanged(object sender, ErrorForEntityChangedEventArgs e)
    {
      try
      {
        // The text combines the entity, context, error type, local time as minutes, seconds and
        // milliseconds, and the count.
        string errorMessage = $"{e.EntityId.AltName} {e.ErrorContext} {e.ErrorType} at {DateTime.Now:mm:ss:fff} ({e.ErrorCount})";
        logger.Trace($"ErrorForEntityChanged(): {errorMessage}");

        // Unlike analytics items, errors are queued whenever the configuration is not confirmed
        // identical, whatever the device collections hold.
        if ((IsPrimaryAndSecondaryConfigurationIdentical == null || !(bool)IsPrimaryAndSecondaryConfigurationIdentical))
        {
          _deviceErrorEventsQueue?.Enqueue(e);
          return;
        }

        // A count for the selected error type goes to the interface counter of the side named by
        // the context; other contexts are ignored.
        if (SelectedErrorType == e.ErrorType)
        {
          if (e.ErrorContext == ErrorContext.Secondary)
          {
            if (TryGetDiagramEntity(SecondaryDiagramDevices, e.EntityId, out var secEntity))
            {
              secEntity.InterfaceErrorCounter = e.ErrorCount;
            }
          }
          else if (e.ErrorContext == ErrorContext.Primary)
          {
            if (TryGetDiagramEntity(PrimaryDiagramDevices, e.EntityId, out var priEntity))
            {
              priEntity.InterfaceErrorCounter = e.ErrorCount;
            }
          }
        }
        else
        {
          // Any other error type sets the global counter on every side where the entity is found.
          if (TryGetDiagramEntity(PrimaryDiagramDevices, e.EntityId, out var pri))
          {
            pri.GlobalErrorCounter = e.ErrorCount;
          }

          if (TryGetDiagramEntity(SecondaryDiagramDevices, e.EntityId, out var sec))
          {
            sec.GlobalErrorCounter = e.ErrorCount;
          }
        }
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "ErrorForEntityChanged: Error");
        throw;
      }
    }

    /// <summary>
    /// Only ClockOffsets results are handled; other result types fall through the switch without
    /// effect.
    /// </summary>
    private async Task ProcessReceivedMessage(AnalyticsItemEventArgs e)
    {
      switch (e.AnalyticsResult)
      {
        case ClockOffsets:
          {
            // The monitor check runs on the thread pool, and each side gets its own visual
            // service, primary devices first.
            await Task.Run(() =>
            {
              foreach (var entity in PriDevices)
              {
                entity.EnsureHasAnalyticsMonitor(_analyticsMonitorService, _primaryVisualStudioService);
              }

              foreach (var entity in SecDevices)
              {
                entity.EnsureHasAnalyticsMonitor(_analyticsMonitorService, _secondaryVisualStudioService);
              }
            });
            break;
          }
      }
    }
}
