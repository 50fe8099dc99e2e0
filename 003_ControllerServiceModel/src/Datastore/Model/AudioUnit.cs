namespace ControllerServiceModel.Datastore.Model;
/// <summary>
/// Only the AVB interface index can change after construction; entity id and model flags are fixed.
/// </summary>
public class AudioUnit : IAudioUnit
{
    private readonly ushort entityId;
    private uint avbInterfaceIndex;
    private readonly List<uint> streamBitmaps;
    private readonly bool dynamicModel;
    private readonly bool sparsePresets;

    public ushort EntityId => entityId;

    public uint AvbInterfaceIndex
    {
        get => avbInterfaceIndex;
        set => avbInterfaceIndex = value;
    }

    /// <summary>
    /// The list reference is fixed, but callers may change its contents.
    /// </summary>
    public List<uint> StreamBitmaps => streamBitmaps;

    public bool DynamicModel => dynamicModel;

    public bool SparsePresets => sparsePresets;
}
