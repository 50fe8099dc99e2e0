/*
 * Network status panel that holds the errors and diagram view models and raises a view-toggled
 * event.
 */
using System;

namespace ViewModels.Network;

public interface INetworkStatusViewModel
{
   event EventHandler ViewToggled;
   string Title { get; }
   INetworkErrorsViewModel NetworkErrorsVM { get; }
   INetworkDiagramViewModel NetworkDiagramVM { get; }
}
