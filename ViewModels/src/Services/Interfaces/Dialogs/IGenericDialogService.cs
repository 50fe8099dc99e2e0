/*
 * Two dialog service shapes bound to a view model type: one only shows and closes a dialog, while
 * the other takes an optional owner and parameter and returns a typed result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces.Dialogs;

public interface IGenericDialogService<TViewModel>
{
    Task ShowDialog();
    Task ShowDialog(object owner);
    void CloseDialog();
}

public interface IGenericDialogService<TViewModel, TParam, TResult>
{
    Task<TResult> ShowDialog();
    Task<TResult> ShowDialog(TParam param);
    Task<TResult> ShowDialog(object owner, TParam param);
    void CloseDialog();
}
