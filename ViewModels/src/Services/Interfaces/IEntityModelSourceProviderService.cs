/*
 * Supplies entity model sources: the embedded one, or one for a file path.
 */
using ViewModels.EntityModelPicker;

namespace ViewModels.Services.Interfaces;

public interface IEntityModelSourceProviderService
{
    IEntityModelSource EmbeddedSource { get; }
    IEntityModelSource FromFile(string path);
}
