/*
 * Adds or removes dynamic input mappings between the listener devices selected in this view model
 * and the channel mappings chosen in the routing matrix. Each of the three commands narrows a
 * single-mapping selection through DoesMappingAllowToggling and stops if nothing is left. It then
 * either sends the change for every selected device id to the mappings service and reports the
 * device count to analytics, or, for an expand request, opens the clicked group and stream
 * instead. Lock and communication failures from the service become dialogs rather than being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.DynamicMappings;
using NLog;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;

namespace ViewModels.Routing
{
    public partial class ListenersRoutingMatrixViewModel
        : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
    {
        /// <summary>
        /// RelayCommand makes the toolkit generate a command property for this method, so the view
        /// binds to that generated command and never calls the method directly.
        /// </summary>
        [RelayCommand]
        private async Task RoutingMatrixElementClickedAsync( RoutingMatrixElementClickedCommandArgs args )
        {
            IList<ChannelMapping> channelMappingList;
            // Only a lone selection is filtered; with, say, three selected mappings the list is
            // used as given and none of them goes through the toggle check.
            if ( args.SelectedMappings.Count == 1 )
            {
                List<ChannelMapping> channelMappingListT1 = new List<ChannelMapping>();
                // A new list is filled so the caller's selection stays untouched; if the one
                // mapping fails the check, this list ends up empty.
                channelMappingListT1.AddRange( args.SelectedMappings.Where( it => DoesMappingAllowToggling( it, _obsDefaultSongsMappingService, _obsTrackSilenceMappingService, _reservedScenesMappingService, _roomEqJumpMappingService, _roomDjModeModelsService, _roomGroupsMappingService, _obsSceneOverrideMappingService ) ) );
                channelMappingList = channelMappingListT1;
            }
            else
                channelMappingList = args.SelectedMappings;

            try
            {
                // This check runs before the switch, so an expand request on a single mapping that
                // fails the toggle check does nothing at all, not even expanding.
                if ( !channelMappingList.Any() ) return;
                switch ( args.IsExpandRequest )
                {
                    case false:
                    {
                        // One call covers all selected devices: their ids go in as a lazy
                        // sequence, and the whole filtered list is added for each of them.
                        await _mappingsService.AddDynamicInputMappings( SelectedDevices.Select( it => it.Id ),
                                                                        channelMappingList );


                        // The reported number is how many devices were changed, not how many
                        // mappings; click and clear both report the diagonal event.
                        _analyticsService.ReportChangeListenerMappingsDiagonal( SelectedDevices.Count );

                        return;
                    }
                    case true:
                    {
                        // An expand request changes only view state on the group and stream and
                        // never reaches the mappings service.
                        args.Group.IsExpanded = true;
                        args.Stream.IsExpanded = true;
                        return;
                    }
                }
            }
            catch ( EntityLockedException e )
            {
                // The locked dialog receives the lock exception, the filtered list and a fixed
                // error message.
                await _navigliDialogService.ShowDialog( b => new ItemLockedResponseDialogViewModel( b, e, channelMappingList, ErrorMessages.CouldNotChangeListenerMixes ), null );
            }
            catch ( CommunicationException e )
            {
                // Other communication failures show a generic error dialog; exceptions of any
                // other type propagate out of the command.
                await _navigliDialogService.ShowDialog( _ => new ErrorResponseDialogViewModel( _, e ), null );
            }
        }

        [RelayCommand]
        private async Task ClearRoutingMatrixElementAsync( RoutingMatrixElementClickedCommandArgs args )
        {
            IList<ChannelMapping> channelMappingList;
            if ( args.SelectedMappings.Count == 1 )
            {
                List<ChannelMapping> channelMappingListT1 = new List<ChannelMapping>();
                // Same filtering as the click command, and here too it decides whether the removal
                // below happens at all.
                channelMappingListT1.AddRange( args.SelectedMappings.Where( it => DoesMappingAllowToggling( it, _obsDefaultSongsMappingService, _obsTrackSilenceMappingService, _reservedScenesMappingService, _roomEqJumpMappingService, _roomDjModeModelsService, _roomGroupsMappingService, _obsSceneOverrideMappingService ) ) );
                channelMappingList = channelMappingListT1;
            }
            else
                channelMappingList = args.SelectedMappings;

            try
            {
                if ( !channelMappingList.Any() ) return;
                switch ( args.IsExpandRequest )
                {
                    case false:
                    {
                        // Removal is sent with the selection exactly as received, while the
                        // filtered list only decides whether the call happens and is what the
                        // locked dialog receives.
                        await _mappingsService.RemoveDynamicInputMappings( SelectedDevices.Select( it => it.Id ),
                                                                           args.SelectedMappings );

                        _analyticsService.ReportChangeListenerMappingsDiagonal( SelectedDevices.Count );

                        return;
                    }
                    case true:
                    {
                        args.Group.IsExpanded = true;
                        args.Stream.IsExpanded = true;
                        return;
                    }
                }
            }
            catch ( EntityLockedException e )
            {
                await _navigliDialogService.ShowDialog( b => new ItemLockedResponseDialogViewModel( b, e, channelMappingList, ErrorMessages.CouldNotChangeListenerMixes ), null );
            }
            catch ( CommunicationException e )
            {
                await _navigliDialogService.ShowDialog( _ => new ErrorResponseDialogViewModel( _, e ), null );
            }
        }

        [RelayCommand]
        private async Task SetRoutingMatrixElementAsync( RoutingMatrixElementClickedCommandArgs args )
        {
            IList<ChannelMapping> channelMappingList;
            if ( args.SelectedMappings.Count == 1 )
            {
                List<ChannelMapping> channelMappingListT1 = new List<ChannelMapping>();
                channelMappingListT1.AddRange( args.SelectedMappings.Where( it => DoesMappingAllowToggling( it, _obsDefaultSongsMappingService, _obsTrackSilenceMappingService, _reservedScenesMappingService, _roomEqJumpMappingService, _roomDjModeModelsService, _roomGroupsMappingService, _obsSceneOverrideMappingService ) ) );
                channelMappingList = channelMappingListT1;
            }
            else
                channelMappingList = args.SelectedMappings;

            try
            {
                // An empty result returns before any service call, analytics report or expansion.
                if ( !channelMappingList.Any() ) return;

                switch ( args.IsExpandRequest )
                {
                    case false:
                    {
                        await _mappingsService.AddDynamicInputMappings( SelectedDevices.Select( it => it.Id ),
                                                                        channelMappingList );


                        // Unlike the click and clear commands, this reports the non-diagonal
                        // analytics event, although the service call itself matches the click
                        // command.
                        _analyticsService.ReportChangeListenerMappings( SelectedDevices.Count );

                        return;
                    }
                    case true:
                    {
                        args.Group.IsExpanded = true;
                        args.Stream.IsExpanded = true;
                        return;
                    }
                }
            }
            catch ( EntityLockedException e )
            {
                await _navigliDialogService.ShowDialog( b => new ItemLockedResponseDialogViewModel( b, e, channelMappingList, ErrorMessages.CouldNotChangeListenerMixes ), null );
            }
            catch ( CommunicationException e )
            {
                // As in the other two commands, no state here is rolled back after a failure; only
                // the dialog is shown.
                await _navigliDialogService.ShowDialog( _ => new ErrorResponseDialogViewModel( _, e ), null );
            }
        }
    }
}
