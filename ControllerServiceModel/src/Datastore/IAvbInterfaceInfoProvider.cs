/*
 * Raises two nullable events for AVB interface changes: grandmaster status and general interface
 * info.
 */
using System;

namespace ControllerServiceModel.Datastore
{
	public interface IAvbInterfaceInfoProvider
	{
		event EventHandler<AvbInterfaceGrandmasterStatus>? AvbInterfaceGrandmasterChananged;
		event EventHandler<AvbInterfaceInfoStatus>? AvbInterfaceInfoChananged;
	}
}
