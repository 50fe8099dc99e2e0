/*
 * Shows or closes the dialog that loads an offline network state file.
 */
using System;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces;

public interface ILoadOfflineNetworkStateDialogService
{
    Task ShowDialog(Uri filePath);
    void CloseDialog();
}
