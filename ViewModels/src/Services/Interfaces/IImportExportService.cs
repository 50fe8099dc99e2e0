/*
 * Drives import, offline loading, export and temp-file copying through file pickers, optionally
 * under a parent window; the export and copy calls return a nullable Uri.
 */
using System;
using System.Threading.Tasks;
using Communication;

namespace ViewModels.Services.Interfaces;

public interface IImportExportService
{
    Task ImportWithFilePicker(string? parentWindowTag = null);
    Task LoadOfflineWithFilePicker(string? parentWindowTag = null);
    Task<Uri?> ExportWithFilePicker(bool isOnline, string? parentWindowTag = null);
    Task<Uri?> CopyTempFileWithFilePicker(string sourceFilePath, string? parentWindowTag = null);
}
