

namespace ViewModels.CommonObservables
{
}
