using Model.Controller;

namespace ViewModels.CommonObservables
{
}
