namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// X and Y coords.
    /// </summary>
    /// <param name="X">X position.</param>
    /// <param name="Y">Y position.</param>
    public readonly record struct Coords(double X, double Y)
    {

    }
}
