/*
 * A tab with a name and settable selected, selectable and visible flags.
 */
namespace ViewModels;

public interface IAppTab
{
   string TabName { get; }

   bool IsTabSelected { get; set; }

   bool IsTabSelectable { get; set; }

   bool IsTabVisible { get; set; }
}
