using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ViewModels.EntityModelPicker;

public class EntityModelSourceEmbedded : IEntityModelSource
{
    /// <summary>
    /// Debug client builds climb five directories from the application path to reach the source
    /// EntityModels folder; other builds use the EntityModels folder beside the application.
    /// </summary>
    private static readonly string _entityModelsDir = (Utility.IsClientDebug ? Path.Join(Utility.GetApplicationPath(), "..", "..", "..", "..", "..", "EntityModels").NormalizePathSeparators() : Path.Join(Utility.GetApplicationPath(), $"{nameof(EntityModels)}"));
    public readonly string EntitiesPath;
    private readonly string _avdeccConfigurationXml;
    private readonly string _coreConfigurationXml;
    private readonly IEnumerable<EntityModelEntry> _products;

    public EntityModelEntry Load(string id, bool isCore)
    {
        // First throws when no entry matches, so an unknown id is an error rather than null;
        // isCore chooses whether CoreId or AvdeccId is compared.
        return _products.First(x => isCore ? x.CoreId == id : x.AvdeccId == id);
    }

    /// <summary>
    /// Both arguments are ignored; every call returns the same XML.
    /// </summary>
    public string AemConfigurationXml(ControllerType controllerType, string filter) => _avdeccConfigurationXml;
    public string CoreAemConfigurationXml(string filter) => _coreConfigurationXml;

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
