/*
 * Exposes this entity's audio units, keyed by ushort, through a getter-only property.
 */
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace DrasaZa
{
	public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
	{
		public Dictionary<ushort, IAudioUnit> AudioUnits => _audioUnits;
	}
}
