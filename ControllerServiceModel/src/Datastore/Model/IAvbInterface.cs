/*
 * Read-only view of an AVB interface's MAC address, path, delay and gPTP identities. The debug
 * variant adds AppendGM to push a new grandmaster id.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
	public interface IAvbInterface
	{
		public ulong MacAddress { get; }
		public List<ulong> AsPath { get; }
		public uint PropagationDeley { get; }
		public ulong ClockIdentity { get; }
		public ulong GPTPGrandLeader { get; }
		public bool IncorrectGPTPInformation { get; }
	}

	public interface IDebugAvbInterface : IAvbInterface
	{
		void AppendGM(ulong newGM);
	}
}
