/*
 * Builds entity model sources as EntityModelSourceEmbedded instances that share the injected
 * localization service, reading either the constant resources directory or a caller-given path.
 */
using static Model.Consts;
using ViewModels.EntityModelPicker;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services
{
    public class EntityModelSourceProviderService : IEntityModelSourceProviderService
    {
        private readonly ILocalizationService _localizationService;

        public EntityModelSourceProviderService(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        /// <summary>
        /// Creates a new source on every read; the null-forgiving operator only silences the
        /// nullable return type, since a new instance is constructed.
        /// </summary>
        public IEntityModelSource EmbeddedSource => GetInternalSource()!;

        public IEntityModelSource FromFile(string path) => CreateEmbeddedSource(path);

        public IEntityModelSource? GetInternalSource() => CreateEmbeddedSource(ResourcesDir);

        private IEntityModelSource CreateEmbeddedSource(string path) =>
            new EntityModelSourceEmbedded(path, _localizationService);
    }
}
