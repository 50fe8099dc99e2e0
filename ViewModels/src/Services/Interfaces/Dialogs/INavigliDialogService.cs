/*
 * Shows a dialog in one of three ways: from a ready view model, from one built by a delegate given
 * a builder, or by type with an optional setup action. Each returns an object result under an
 * optional parent tag. The service also closes dialogs and hands out builders.
 */
using System.Threading.Tasks;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.Services.Interfaces.Dialogs;

public interface INavigliDialogService
{
    Task<object?> ShowDialog(INavigliDialogViewModel viewModel, string? parentTag = null);
    Task<object?> ShowDialog(
        Func<INavigliDialogBuilder, INavigliDialogViewModel> buildingDelegate,
        string? parentTag = null);
    Task<object?> ShowDialog<T>(string? parentTag = null, Action<T>? setup = null)
        where T : INavigliDialogViewModel;

    void CloseDialog(INavigliDialogViewModel viewModel);

    INavigliDialogBuilder GetViewModelBuilder();
}
