/*
 * Design-time import dialog view model whose import calls do nothing and report no outcome; its
 * dialog commands come from the dummy base class.
 */
namespace TelbeVo.XamlUtils.DesignData;
public class DesignImportDialogData : DesignDummyDialogCommands, ViewModels.DialogsAndWindows.Interfaces.IImportDialogViewModel, System.IDisposable{
    // Methods.
    public void Dispose()
    {
        
    }
    public System.Threading.Tasks.Task<Model.ImportExport.ImportResult?> ImportConfigurationAsync(System.IO.Stream dataStream)
    {
        // Completes with null instead of a result, so nothing counts as imported.
        return System.Threading.Tasks.Task.FromResult<Model.ImportExport.ImportResult?>(null);
    }
    public System.Threading.Tasks.Task<bool> ImportNetworkConfigurationAsync(System.IO.Stream dataStream)
    {
        // Returns false without reading the stream, which is left as passed in.
        return System.Threading.Tasks.Task.FromResult(false);
    }
    public System.Threading.Tasks.Task ReadBackAndApplyConfigurationAsync()
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
