/*
 * Audio cluster variant that adds a settable ColorWarningShown string to the shared indices and
 * name; the string stays null until assigned.
 */
namespace ControllerServiceModel.Datastore.Model;

public class AudioClusterDynamic : AudioCluster
{
    private string colorWarningShown;

    public AudioClusterDynamic(uint globalIndex, ushort avbIndex, ushort streamPortIndex, string name)
        : base(globalIndex, avbIndex, streamPortIndex, name)
    {
    }

    public string ColorWarningShown
    {
        get => colorWarningShown;
        set => colorWarningShown = value;
    }
}
