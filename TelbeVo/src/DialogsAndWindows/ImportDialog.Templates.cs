using System;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.Controls.Import;
using TelbeVo.Converters;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows;
using ViewModels.Import;

namespace TelbeVo.DialogsAndWindows;

/// <summary>
/// The item templates and converters that the dialog's layout names, and the drop of a saved
/// device on a target row.
/// </summary>
public partial class ImportDialog
{
    /// <summary>
    /// The code-built rows ask their icons for a base address through a service provider; they
    /// get none and fall back to the program's assets.
    /// </summary>
    private static readonly IServiceProvider RowServices = new ServiceCollection().BuildServiceProvider();

    private ICommand? _targetDropCommand;

    private static IValueConverter CreateGridLengthConverter() => new DoubleToGridLengthConverter();

    private static IValueConverter CreateYesNoConverter() => new YesNoConverter();

    /// <summary>
    /// A target row takes the drop while a saved device is dragged.
    /// </summary>
    private static IMultiValueConverter CreateValidDropConverter() =>
        new FuncMultiValueConverter<object?, bool>(values =>
        {
            var inputs = values.ToList();
            return inputs[0] is true && inputs[1] is TargetDevice && inputs[2] is SavedDevice;
        });

    private Control CreateSavedDeviceItem() => (Control)BuildOriginMapItem(RowServices);

    private Control CreateTargetDeviceItem()
    {
        var nameScope = new NameScope();
        var item = BuildTargetMapItem(null!, nameScope);
        NameScope.SetNameScope(item, nameScope);
        return item;
    }

    /// <summary>
    /// The line of one match: its ends are the saved device and the present one.
    /// </summary>
    private static Control CreateConnectionItem()
    {
        var line = new MappingLine();
        line.Bind(MappingLine.OriginContextProperty, new Binding(nameof(ImportConnection.SavedDevice)));
        line.Bind(MappingLine.TargetContextProperty, new Binding(nameof(ImportConnection.TargetDevice)));
        line.BindClass("isError", new Binding(nameof(ImportConnection.IsError)), null);
        return line;
    }

    private static Control BuildOriginDragIndicator(IServiceProvider serviceProvider) => CreateDragIndicator();

    /// <summary>
    /// A saved device dropped on a target row matches the two, as a line drawn on the map does.
    /// </summary>
    public ICommand TargetDropCommand => _targetDropCommand ??= new RelayCommand<object?>(parameter =>
    {
        if (parameter is object?[] { Length: 2 } drop && DataContext is ImportDialogViewModel viewModel)
        {
            viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
                NavigliMapInputActionType.DragSubmitted, drop[0], drop[1], true, NavigliMapDraggingStrategy.Undefined));
        }
    });
}
