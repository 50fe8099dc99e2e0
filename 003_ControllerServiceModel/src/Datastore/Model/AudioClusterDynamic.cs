namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Cluster variant that keeps the color warning text already shown.
/// </summary>
public class AudioClusterDynamic : AudioCluster
{
    private string colorWarningShown;

    public string ColorWarningShown
    {
        get => colorWarningShown;
        set => colorWarningShown = value;
    }
}
