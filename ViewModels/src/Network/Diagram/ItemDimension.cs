/*
 * Holds the width and height of a diagram item as doubles.
 */
namespace ViewModels.Network.Diagram
{
    public readonly record struct ItemDimension(double Width, double Height);
}
