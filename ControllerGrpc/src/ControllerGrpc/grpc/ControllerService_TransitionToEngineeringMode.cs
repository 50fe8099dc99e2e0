/*
 * Switches an entity into or out of engineering mode or systemise mode through the controller that
 * owns it; Enable chooses the direction, and an unknown entity gives NotFound.
 */
using ControllerGrpc.Exceptions;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<TransitionToEngineeringModeResponse> TransitionToEngineeringMode(
            TransitionToEngineeringModeRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out _, out var controller)) {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }             

                // The response is empty, so success means only that the controller call returned.
                controller.TransitionToEngineeringMode(
                    entityId:request.EntityId, 
                    enable:request.Enable);

                return Task.FromResult(new TransitionToEngineeringModeResponse());
            });
        }

        public override Task<TransitionToSystemiseModeResponse> TransitionToSystemiseMode(
            TransitionToSystemiseModeRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out _, out var controller)) {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }             

                // Same flow as the engineering mode call, applied to systemise mode.
                controller.TransitionToSystemiseMode(
                    entityId:request.EntityId, 
                    enable:request.Enable);

                return Task.FromResult(new TransitionToSystemiseModeResponse());
            });
        }
    }
}
