/*
 * Which interface a network tab navigation targets, or None.
 */
namespace ViewModels.Navigation;

public enum NetworkTabInterface
{
   None,
   Primary,
   Secondary
}
