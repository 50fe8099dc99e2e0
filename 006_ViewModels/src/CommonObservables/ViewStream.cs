using Model.Command;


namespace ViewModels.CommonObservables
{
}
