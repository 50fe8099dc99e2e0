/*
 * Connection modes; Indeterminate is the default and marks a switch in progress.
 */
namespace Model.OnlineMode
{
    public enum OperationMode
    {
        Indeterminate,
        Online,
        Offline,
    }
}
