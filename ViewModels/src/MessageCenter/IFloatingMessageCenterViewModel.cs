namespace ViewModels.MessageCenter;

/// <summary>
/// The message center shown in its own window: the docked message center's state, with column
/// widths of its own.
/// </summary>
public interface IFloatingMessageCenterViewModel : IMessageCenterViewModel, IDisposable
{
}
