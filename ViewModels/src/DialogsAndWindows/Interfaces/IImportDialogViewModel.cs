/*
 * Import dialog that takes device import data asynchronously and reports whether it was applied;
 * disposable.
 */
using System;
using System.Threading.Tasks;
using Model.Import;

namespace ViewModels.DialogsAndWindows.Interfaces;

public interface IImportDialogViewModel : IDisposable
{
   Task SetData(DeviceImportData data);
   bool IsApplied { get; }
}
