/*
 * Exposes the entity's name and debug state as properties that other code can read but only this
 * class can change.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices.JavaScript;

namespace DrasaZa
{
	public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
	{
		/// <summary>
		/// Because these setters are private, only members of this class, in any of its partial
		/// parts, can assign these values.
		/// </summary>
		public string? CommonInformation_EntityName { get => _commonEntityName; private set => _commonEntityName = value; }
		public string? DebugInformation_ControllerId { get => _debugControllerId; private set => _debugControllerId = value; }
		/// <summary>
		/// Returns the backing list itself rather than a copy, so callers see later changes to it,
		/// and any change they make alters the entity's own list.
		/// </summary>
		public List<AudioClusterStatic> DebugInformation_AudioClusters => _allAudioClusters;
		public ulong DebugInformation_OsiTime { get => _debugOsiTime; private set => _debugOsiTime = value; }
		public UnsolicitedRegisterState UnsolicitedRegisterState { get => _unsolicitedRegisterState; private set => _unsolicitedRegisterState = value; }
		public ClockDomainState DebugInformation_ActiveClockDomain { get => _activeClockDomain; private set => _activeClockDomain = value; }
		public string? DebugInformation_CurrentSourceSignalName { get => _currentSourceSignalName; private set => _currentSourceSignalName = value; }
	}
}
