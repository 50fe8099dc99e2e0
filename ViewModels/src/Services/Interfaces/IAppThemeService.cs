/*
 * Holds the theme's color mode and italic naming for virtual entities, plus an Init call.
 */
namespace ViewModels.Services.Interfaces;

public interface IAppThemeService
{
    ColorMode ColorMode { get; set; }
    public bool UseItalicNamesForVirtualEntities { get; set; }

    void Init();
}
