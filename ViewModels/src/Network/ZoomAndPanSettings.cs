/*
 * Immutable record of zoom factors and pan offsets along both axes.
 */
namespace ViewModels.Network
{
    public record ZoomAndPanSettings(double ZoomX, double ZoomY, double OffsetX, double OffsetY);
}
