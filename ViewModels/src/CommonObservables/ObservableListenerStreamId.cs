namespace ViewModels.CommonObservables
{
}
