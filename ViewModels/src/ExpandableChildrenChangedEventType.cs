/*
 * Tells whether an expandable's children were replaced or altered.
 */
namespace ViewModels;

public enum ExpandableChildrenChangedEventType
{
   Replaced,
   Alter
}
