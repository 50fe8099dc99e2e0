namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// Listener.
    /// </summary>
    /// <remarks>
    /// Right part of diagram.
    /// </remarks>
    public class DiagramListener : DiagramEntity
    {

    }
}
