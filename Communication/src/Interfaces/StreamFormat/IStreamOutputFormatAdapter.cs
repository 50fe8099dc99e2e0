namespace Communication.Interfaces.StreamFormat;

/// <summary>
///     Adapter of the output stream format updates.
/// </summary>
public interface IStreamOutputFormatAdapter : IBaseAdapter<StreamFormatUpdateReceivedEventArgs>
{
}
