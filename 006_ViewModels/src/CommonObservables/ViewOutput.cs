
namespace ViewModels.CommonObservables
{
}
