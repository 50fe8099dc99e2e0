/*
 * Lists the network diagram's measurement modes: off, meters or feet.
 */
namespace ViewModels.Network
{

    public enum NetworkDiagramMeasurementMode
    {
        Off,
        Meters,
        Feet
    }

}
