using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel;

/// <summary>
/// Represents the result of a preload operation of entities in a data store.
/// </summary>
/// <remarks>
/// The <see cref="PreloadEntitiesResult"/> class encapsulates information about any error that occurred
/// during the operation, the identifiers of the preloaded entities, and information about the entities.
/// </remarks>
public class PreloadEntitiesResult(
    IReadOnlyDictionary<ulong, PreloadedEntityData> preloadedEntities,
    AnsFileReadError error,
    string errorString)
{
    /// <summary>
    /// The dictionary is stored as given, so EntityPreviews reflects any later change the caller
    /// makes to the source collection.
    /// </summary>
    private readonly IReadOnlyDictionary<ulong, PreloadedEntityData> m_preloadedEntities = preloadedEntities;
    /// <summary>
    /// Read Error before trusting PreloadedEntities, since a failed read may still pass in a
    /// partial or empty dictionary.
    /// </summary>
    private readonly AnsFileReadError m_error = error;
    private readonly string m_errorString = errorString;

    /// <summary>
    /// The preloaded entities, keyed by their entity IDs.
    /// </summary>
    public IReadOnlyDictionary<ulong, PreloadedEntityData> PreloadedEntities => m_preloadedEntities;

    /// <summary>
    /// The error that occurred during the preload operation.
    /// </summary>
    public AnsFileReadError Error => m_error;

    /// <summary>
    /// A description of the error that occurred during the preload operation.
    /// </summary>
    public string ErrorString => m_errorString;

    /// <summary>
    /// A list of previews of entities that were preloaded.
    /// </summary>
    public IList<IPreloadEntityPreview> EntityPreviews =>
        new List<IPreloadEntityPreview>(PreloadedEntities.Select(kvPair => kvPair.Value.Preview));
}
