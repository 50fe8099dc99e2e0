/*
 * Contract for the layer that takes an entity configuration per entity ID, reports status and
 * blocked-reason changes through two events, and preloads entities from a temporary path. It works
 * across the controllers added and removed with AddController and RemoveController, and it is
 * disposable.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.MessageCenter;

namespace ControllerServiceModel
{
	public interface IAutomationLayer : IPendingOperationProvider, IDisposable
	{
		event EventHandler<EntityConfigurationStatusChanged> EntityConfigurationStatusChanged;
		
		event EventHandler<EntityConfigurationBlockedEvent> EntityConfigurationBlockedStateChanged;
		
		/// <summary>
		/// relatedEntities and callback are optional and default to null.
		/// </summary>
		void SetEntityConfiguration(ulong entityId, IEntityConfiguration configuration, List<ulong> relatedEntities = null, Action callback = null);
		
		void ResetEntityConfiguration(ulong entityId);
		
		PreloadEntitiesResult PreloadEntities(string tempPath);
		
		void AddController(ControllerService.IAvdeccEntitiesController controller);
		
		void RemoveController(ControllerService.IAvdeccEntitiesController controller);
		
		void SetDebugLogger(IMessageCenterDebugLogger debugLogger);
	}
}
