using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ViewModels.Services.Interfaces;

namespace ViewModels.EntityModelPicker;

public class EntityModelSourceEmbedded : IEntityModelSource
{
    public readonly string EntitiesPath;
    private readonly IEnumerable<EntityModelEntry> _products;

    /// <summary>
    /// Reads the entity model files of the EntityModels folder under the given directory (the one
    /// that ships beside the program), or the one file that the path names.
    /// </summary>
    public EntityModelSourceEmbedded(string path, ILocalizationService localizationService)
    {
        var isFile = File.Exists(path);
        EntitiesPath = isFile ? path : Path.Join(path, "EntityModels");
        Name = isFile ? Path.GetFileName(path) : localizationService.RetrieveLocalizedRawString("AppName");
        Hint = EntitiesPath;
        var files = isFile ? [path] : Directory.Exists(EntitiesPath) ? Directory.GetFiles(EntitiesPath, "*.json") : [];
        _products = files.Order().Select(ReadEntry).OfType<EntityModelEntry>().ToList();
    }

    public string Name { get; }
    public string Hint { get; }
    public IEnumerable<EntityModelEntry> Entries => _products;

    /// <summary>
    /// Vendor and model name come from the first configuration's strings, each configuration's name
    /// from its own; a file that is not an entity model gives no entry.
    /// </summary>
    private static EntityModelEntry? ReadEntry(string file)
    {
        try
        {
            var model = JObject.Parse(File.ReadAllText(file));
            if (model["configurationTrees"] is not JObject configurations || !configurations.HasValues)
                return null;
            var first = (JObject)configurations.Properties().First().Value;
            var entries = configurations.Properties().Select(configuration => new EntityModelConfigEntry(
                uint.Parse(configuration.Name),
                LocalizedString((JObject)configuration.Value, configuration.Value["staticModel"]?["localizedDescription"]) ?? configuration.Name,
                null, file)).ToList();
            return new EntityModelEntry(
                LocalizedString(first, model["staticModel"]?["vendorNameString"]) ?? string.Empty,
                LocalizedString(first, model["staticModel"]?["modelNameString"]) ?? Path.GetFileNameWithoutExtension(file),
                entries);
        }
        catch (Exception e) when (e is IOException or Newtonsoft.Json.JsonException or System.FormatException or System.InvalidCastException)
        {
            return null;
        }
    }

    private static string? LocalizedString(JObject configuration, JToken? index) =>
        index is null ? null : configuration["localizedStrings"]?[index.ToString()]?.ToString();

    /// <summary>
    /// Distinct before ordering, so a vendor shared by many products is listed once, sorted by
    /// default string order.
    /// </summary>
    public IEnumerable<string> Vendors() => _products.Select(x => x.Vendor).Distinct().OrderBy(a => a);

    /// <summary>
    /// An unknown vendor yields an empty sequence rather than an error.
    /// </summary>
    public IEnumerable<string> Types(string vendor) => _products.Where(x => x.Vendor == vendor).Select(x => x.Type).Distinct().OrderBy(a => a);
}
