using Model.Command;
using Model.Controller;

namespace ViewModels.CommonObservables
{
}
