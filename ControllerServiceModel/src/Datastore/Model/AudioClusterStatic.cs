/*
 * Audio cluster variant that adds a settable IndexWarningShown string to the shared indices and
 * name; the string stays null until assigned.
 */
namespace ControllerServiceModel.Datastore.Model;

public class AudioClusterStatic: AudioCluster
{
    private string indexWarningShown;

    public AudioClusterStatic(uint globalIndex, ushort avbIndex, ushort streamPortIndex, string name)
        : base(globalIndex, avbIndex, streamPortIndex, name)
    {
    }

    public string IndexWarningShown
    {
        get => indexWarningShown;
        set => indexWarningShown = value;
    }
}
