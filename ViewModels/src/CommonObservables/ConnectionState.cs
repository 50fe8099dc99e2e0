/*
 * Lists the four states a stream connection interface can be in.
 */
namespace ViewModels.CommonObservables
{
    public enum ConnectionState
    {
        Disconnected,
        Connected,
        Unavailable,
        Error
    }
}
