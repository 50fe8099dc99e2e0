using System;

namespace ControllerServiceModel.Datastore.Model
{
	/// <summary>
	/// Stores entity which was previously loaded from ANS model file.
	/// </summary>
	public class PreloadedEntityData
	{
		/// <summary>
		/// The callback is stored as given and may be null.
		/// </summary>
		public PreloadedEntityData(IPreloadEntityPreview preview, IEntityConfiguration configuration = null, Action callback = null)
		{
			Preview = preview;
			EntityConfiguration = configuration;
			EntityConfigurationAppliedCallback = callback;
		}
		
		public IPreloadEntityPreview Preview { get; }
		
		public IEntityConfiguration EntityConfiguration { get; set; }
		
		public Action EntityConfigurationAppliedCallback { get; set; }
	}
}
