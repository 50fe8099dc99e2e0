/*
 * Describes a property change by its name, with the old and new values as objects.
 */
namespace Model.Utils
{
    public interface IPropertyChangedDetails
    {
        string PropertyName { get; }
        object OldValue { get; }
        object NewValue { get; }
    }
}
