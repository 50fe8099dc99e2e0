namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// TalkerListener is both listener and talker.
    /// </summary>
    /// <remarks>
    /// This class should not be used anywhere.
    /// </remarks>
    public class DiagramTalkerListener : DiagramEntity
    {
    }
}
