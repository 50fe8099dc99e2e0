/*
 * A named source of entity model entries, with a hint text.
 */
using System.Collections.Generic;

namespace ViewModels.EntityModelPicker;

public interface IEntityModelSource
{
   string Name { get; }
   string Hint { get; }
   IEnumerable<EntityModelEntry> Entries { get; }
}
