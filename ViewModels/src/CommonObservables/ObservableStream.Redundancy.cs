namespace ViewModels.CommonObservables;

public abstract partial class ObservableStream
{
    /// <summary>
    /// The linked twin of a redundant pair, null while none is linked.
    /// </summary>
    protected abstract ObservableStream? GetRedundantStream();

    /// <summary>
    /// The name shared by the stream and its twin, or the stream's own name without a twin.
    /// </summary>
    protected string GetCommonName()
    {
        var redundantName = RedundantStream?.Name;
        if (string.IsNullOrEmpty(redundantName) || string.IsNullOrEmpty(Name))
        {
            return Name;
        }

        // The twins' names differ only in what marks the network, e.g. "Out 1 P" and "Out 1 S";
        // the part they share, without trailing separators, names the pair.
        var length = 0;
        while (length < Name.Length && length < redundantName.Length && Name[length] == redundantName[length])
        {
            length++;
        }

        var common = Name[..length].TrimEnd(' ', '-', '_', ':', '(', '[', '.');
        return common.Length == 0 ? Name : common;
    }
}
