using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.StreamConnections;

namespace ViewModels.Overview
{
    public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
    {
        /// <summary>
        /// Clicking a cell that is not (fully) connected moves its listener streams to this talker;
        /// clicking a connected cell only disconnects them.
        /// </summary>
        public async Task HandleMatrixElementClicked(OverviewMatrixElementClickedCommandArgs args)
        {
            try
            {
                if (args.Connections.Values.Any(state => state?.Primary != ConnectionState.Connected))
                {
                    // All connections of a destination element need to be unbinded first (for redundancy reasons), before they can be bound to another destination element.
                    await _controllerService.UnbindStreams(args.Connections.Select(pair => pair.Key.Listener));
                    await _controllerService.BindStreams(args.Connections.Select(pair => pair.Key));
                }
                else
                {
                    // Clicking an already selected cell disconnects the listeners without binding
                    // them elsewhere.
                    await _controllerService.UnbindStreams(args.Connections.Select(pair => pair.Key.Listener));
                }
            }
            catch (CommunicationException e)
            {
                // A communication failure is reported to the user in a yes/no dialog instead of
                // propagating out of the click handler.
                await this._navigliDialogService.ShowDialog(
                    (builder => builder.UseOperationFailedDialogTemplate(e, false).Build()));
            }
        }
    }
}
