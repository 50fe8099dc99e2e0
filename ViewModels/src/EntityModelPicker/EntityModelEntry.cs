using System.Collections.Generic;
using System.Linq;

namespace ViewModels.EntityModelPicker;

/// <summary>
/// One entity model that the picker lists: its vendor and type (model name) and the configurations
/// that a virtual device can be created in.
/// </summary>
public record EntityModelEntry(string Vendor, string Type, IReadOnlyList<EntityModelConfigEntry> Configurations)
{
    public string? FirstConfiguration => Configurations.FirstOrDefault()?.Name;
}

/// <summary>
/// One configuration of an entity model: its index in the model, its name, an optional variant and
/// the entity model file that holds it.
/// </summary>
public record EntityModelConfigEntry(uint Index, string Name, string? Variant, string Path);
