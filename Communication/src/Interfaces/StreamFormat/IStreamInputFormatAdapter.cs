namespace Communication.Interfaces.StreamFormat;

/// <summary>
///     Adapter of the input stream format updates.
/// </summary>
public interface IStreamInputFormatAdapter : IBaseAdapter<StreamFormatUpdateReceivedEventArgs>
{
}
