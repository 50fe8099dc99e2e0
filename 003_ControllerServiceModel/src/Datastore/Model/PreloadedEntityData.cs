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
		public PreloadedEntityData(IPreloadEntityPreview preview, IEntityConfiguration configuration, Action callback)
		{
			Preview = preview;
			Configuration = configuration;
			Callback = callback;
		}
		
		public IPreloadEntityPreview Preview { get; }
		
		public IEntityConfiguration Configuration { get; init; }
		
		public Action Callback { get; init; }
	}
}
