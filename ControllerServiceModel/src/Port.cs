namespace ControllerServiceModel
{
    /// <summary>
    /// The network port of a (possibly redundant) entity that a command came through.
    /// </summary>
    public enum Port
    {
        Primary = 0,
        Secondary = 1,
    }
}
