namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// Talker.
    /// </summary>
    /// <remarks>
    /// Left part of diagram.
    /// </remarks>
    public class DiagramTalker : DiagramEntity
    {

    }
}
