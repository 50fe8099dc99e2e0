/*
 * Holds one audio unit's index, current sampling rate, supported rates and two converter flags,
 * and exposes each value under two property names that read the same backing field.
 */
namespace ControllerServiceModel.Datastore.Model;
public class AudioUnit : IAudioUnit
{
    private readonly ushort entityId;
    private uint avbInterfaceIndex;
    private readonly List<uint> streamBitmaps;
    private readonly bool dynamicModel;
    private readonly bool sparsePresets;

    public AudioUnit(ushort index, uint currentFrequency, List<uint> sampleRates, bool supportsSamplingRateConverterForOutput, bool supportsSamplingRateConverterForInput)
    {
        entityId = index;
        avbInterfaceIndex = currentFrequency;
        // The caller's list is kept by reference, so later changes to that list show through both
        // SampleRates and StreamBitmaps.
        streamBitmaps = sampleRates;
        dynamicModel = supportsSamplingRateConverterForOutput;
        sparsePresets = supportsSamplingRateConverterForInput;
    }

    public ushort EntityId => entityId;

    public uint AvbInterfaceIndex
    {
        get => avbInterfaceIndex;
        set => avbInterfaceIndex = value;
    }

    public List<uint> StreamBitmaps => streamBitmaps;

    public bool DynamicModel => dynamicModel;

    public bool SparsePresets => sparsePresets;

    public ushort Index => entityId;

    /// <summary>
    /// Reads and writes the same field as AvbInterfaceIndex, so setting either property changes
    /// both.
    /// </summary>
    public uint CurrentFrequency
    {
        get => avbInterfaceIndex;
        set => avbInterfaceIndex = value;
    }

    public List<uint> SampleRates => streamBitmaps;

    public bool SupportsSamplingRateConverterForOutput => dynamicModel;

    public bool SupportsSamplingRateConverterForInput => sparsePresets;
}
