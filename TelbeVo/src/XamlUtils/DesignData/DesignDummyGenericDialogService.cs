namespace TelbeVo.XamlUtils.DesignData;
public class DesignDummyGenericDialogService<T> : ViewModels.Services.Interfaces.Dialogs.IGenericDialogService<T>{
    // Methods.
    public void CloseDialog()
    {
        
    }
    public System.Threading.Tasks.Task ShowDialog()
    {
        // An already completed task lets callers that await ShowDialog go on at once.
        return System.Threading.Tasks.Task.CompletedTask;
    }
    public System.Threading.Tasks.Task ShowDialog(object owner)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
