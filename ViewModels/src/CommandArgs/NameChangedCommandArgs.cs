/*
 * Pairs a name with its sender object; both are fixed at construction.
 */
namespace ViewModels.CommandArgs;

public class NameChangedCommandArgs(string name, object sender)
{
    #region Properties

    public string Name { get; } = name;
    public object Sender { get; } = sender;

    #endregion Properties
}
