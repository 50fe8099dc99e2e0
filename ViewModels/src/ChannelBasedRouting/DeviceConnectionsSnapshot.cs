/*
 * Captures a device's stream connections and channel mappings so they can be compared with another
 * device and then pushed onto listeners. FromDevice builds a snapshot from the redundant
 * connections service and the device's mapping definition. CanApplySnapshot takes a fresh snapshot
 * of the target and gathers every failing check into one flags value. ApplyChangesTo sends the
 * stored connection ids, channel mappings and current formats to the controller service in a
 * single call. Both fields are set once in the private constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting;

public class DeviceConnectionsSnapshot
{
  private readonly DeviceStreamConnectionsSnapshot _streamConnectionsSnapshot;
  private readonly DeviceMappingsSnapshot _mappingsSnapshot;

  /// <summary>
  /// Two ids are equal when their talker and listener stream index match, whatever else the
  /// listener part holds. This lets connections that feed different listener devices compare equal.
  /// </summary>
  private class StreamConnectionWithoutListenerComparer : IEqualityComparer<StreamConnectionId>
  {
    public static StreamConnectionWithoutListenerComparer Shared { get; } = new();

    public bool Equals(StreamConnectionId x, StreamConnectionId y)
    {
      return x.Talker == y.Talker && x.Listener.StreamIndex == y.Listener.StreamIndex;
    }

    public int GetHashCode(StreamConnectionId obj) => HashCode.Combine(obj.Talker, obj.Listener.StreamIndex);
  }

  public async Task ApplyChangesTo(IEnumerable<EntityId> listeners, IControllerService controllerService)
  {
    await controllerService.SetListenersSnapshot(listeners, _streamConnectionsSnapshot.GetConnectionIds,
      _mappingsSnapshot.ToChannelMappings(), _streamConnectionsSnapshot.CurrentFormatsByIndex);
  }

  /// <summary>
  /// Every check runs even after one has failed, so the out value lists every reason. For example,
  /// a target in the same state that also has a feedback connection gets SameState |
  /// HasFeedbackLoop.
  /// </summary>
  public bool CanApplySnapshot(
    ObservableDevice targetDevice,
    IRedundantConnectionsService redundantConnectionsService,
    out DeviceSnapshotApplyFailureReason deviceSnapshotApplyFailureReason)
  {
    deviceSnapshotApplyFailureReason = DeviceSnapshotApplyFailureReason.None;
    var snapshot = FromDevice(targetDevice, redundantConnectionsService);

    if (targetDevice.IsLocked)
    {
      deviceSnapshotApplyFailureReason |= DeviceSnapshotApplyFailureReason.DeviceLocked;
    }

    var hasDifferentState = !HasEqualState(snapshot);
    if (!hasDifferentState)
    {
      deviceSnapshotApplyFailureReason |= DeviceSnapshotApplyFailureReason.SameState;
    }

    var notHasFeedbackConnections = !HasFeedbackConnections(targetDevice);
    if (!notHasFeedbackConnections)
    {
      deviceSnapshotApplyFailureReason |= DeviceSnapshotApplyFailureReason.HasFeedbackLoop;
    }

    var hasSameCapabilities = HasSameCapabilities(targetDevice);
    if (!hasSameCapabilities)
    {
      deviceSnapshotApplyFailureReason |= DeviceSnapshotApplyFailureReason.DifferentCapabilities;
    }

    var hasMatchingFormats = HasMatchingFormats(snapshot);
    if (!hasMatchingFormats)
    {
      deviceSnapshotApplyFailureReason |= DeviceSnapshotApplyFailureReason.FormatMismatch;
    }

    // DeviceLocked is added to the reasons and is also part of this result, so a locked target
    // returns false with the flag set.
    return !targetDevice.IsLocked && hasDifferentState && notHasFeedbackConnections && hasSameCapabilities &&
           hasMatchingFormats;
  }

  /// <summary>
  /// Zip pairs this snapshot's current formats with the target's supported formats by position and
  /// stops at the shorter sequence, so the counts are compared first. Each current format must
  /// compare Equal to at least one supported format in its pair. With 2 current and 3 supported
  /// entries, the result is false before any formats are compared.
  /// </summary>
  private bool HasMatchingFormats(DeviceConnectionsSnapshot snapshot)
  {
    return _streamConnectionsSnapshot.CurrentFormats.Count ==
           snapshot._streamConnectionsSnapshot.SupportedFormats.Count &&
           _streamConnectionsSnapshot.CurrentFormats.Zip(snapshot._streamConnectionsSnapshot.SupportedFormats)
             .Select(static pair => (Current: pair.First.Value, Supported: pair.Second.Value))
             .All(static pair => pair.Supported.Any(format => format.CompareTo(pair.Current) == FormatComparisonResult.Equal));
  }

  /// <summary>
  /// Capabilities are judged only by the counts of input clusters and bindable input streams, not
  /// by what they contain.
  /// </summary>
  private bool HasSameCapabilities(ObservableDevice targetDevice)
  {
    return targetDevice.InputClusters.Count == _streamConnectionsSnapshot.Device.InputClusters.Count &&
           targetDevice.BindableInputAudioStreams.Count ==
           _streamConnectionsSnapshot.Device.BindableInputAudioStreams.Count;
  }

  /// <summary>
  /// True when any stored input connection's value belongs to the target device itself. Entries
  /// with a null value are skipped.
  /// </summary>
  private bool HasFeedbackConnections(ObservableDevice targetDevice)
  {
    return _streamConnectionsSnapshot.InputStreamConnections.Any(connection =>
      connection.Value?.ParentDevice.EntityId == targetDevice.EntityId);
  }

  private bool HasEqualState(DeviceConnectionsSnapshot other)
  {
    // Mappings are compared as sets, so order and repeated entries make no difference.
    var rawInputMappings = _mappingsSnapshot.ToChannelMappings();
    var otherRawInputMappings = other._mappingsSnapshot.ToChannelMappings();
    var hasEqualMappings = rawInputMappings.SetEquals(otherRawInputMappings);

    var rawInputConnections = _streamConnectionsSnapshot.GetConnectionIds;
    var otherRawInputConnections = other._streamConnectionsSnapshot.GetConnectionIds;
    // Because listener identity is ignored, snapshots of two different devices can still count as
    // equal. Ids that differ only in the ignored listener parts collapse into one entry.
    var cleanedConnections = new HashSet<StreamConnectionId>(rawInputConnections,
      StreamConnectionWithoutListenerComparer.Shared);

    var cleanedOtherConnections = new HashSet<StreamConnectionId>(otherRawInputConnections,
      StreamConnectionWithoutListenerComparer.Shared);

    var hasEqualConnections = cleanedConnections.SetEquals(cleanedOtherConnections);
    return hasEqualMappings && hasEqualConnections;
  }

  /// <summary>
  /// Reads the device's live state at call time, so the snapshot reflects connections and mappings
  /// as they are now.
  /// </summary>
  public static DeviceConnectionsSnapshot FromDevice(
    ObservableDevice observableDevice,
    IRedundantConnectionsService redundantConnectionsService)
  {
    return new DeviceConnectionsSnapshot(
      redundantConnectionsService.GetConnectionsDefinition(observableDevice),
      observableDevice.GetMappingsDefinition());
  }

  private DeviceConnectionsSnapshot(DeviceStreamConnectionsSnapshot streamConnectionsSnapshot,
    DeviceMappingsSnapshot mappingsSnapshot)
  {
    _streamConnectionsSnapshot = streamConnectionsSnapshot;
    _mappingsSnapshot = mappingsSnapshot;
  }
}
