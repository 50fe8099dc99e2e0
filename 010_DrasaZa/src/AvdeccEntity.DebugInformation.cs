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
		/// Setters are private, so only this class updates these values; the interfaces expose them
		/// as read-only.
		/// </summary>
		public string? CommonInformation_EntityName { get => kb; private set => kb = value; }
		public string? DebugInformation_ControllerId { get => kg; private set => kg = value; }
		/// <summary>
		/// Returns the backing list itself rather than a copy, so callers that add or remove
		/// clusters change this entity's state directly.
		/// </summary>
		public List<AudioClusterStatic> DebugInformation_AudioClusters => kk;
		public ulong DebugInformation_OsiTime { get => kx; private set => kx = value; }
		public UnsolicitedRegisterState UnsolicitedRegisterState { get => lc; private set => lc = value; }
		public ClockDomainState DebugInformation_ActiveClockDomain { get => lf; private set => lf = value; }
		public string? DebugInformation_CurrentSourceSignalName { get => lj; private set => lj = value; }
	}
}
