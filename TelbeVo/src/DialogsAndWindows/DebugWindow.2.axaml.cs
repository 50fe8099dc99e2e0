using TelbeVo.Controls.Common;
using Avalonia.Controls;
using TelbeVo.Controls.Common.Dialog;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Input;
using System;
using Avalonia.Media;
using Avalonia.Markup.Xaml;
using Model.DataProcessing;
using Model.Service;
using Model.Service.Enums.Models;
using TelbeVo.Controls;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Controls.Common.DataTable.CellTypes;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Model;
using Avalonia.Layout;
using Avalonia.Threading;
using Model;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media.Immutable;

namespace TelbeVo.DialogsAndWindows
{
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            InitializeComponent();

            RegisterItemsToDataTable();

            NavigliTwoSideButton twoside = this.Find<NavigliTwoSideButton>("xe_SwitchTwosides");
            twoside.IsCheckedTwoSideButtonChanged += (sender, args) =>
            {
                NavigliDialog dialog = null;
                dialog = new NavigliDialog(title: "dataTableTest", descriptionText: "" + args + "!", options: new List<NavigliDialogOption>()
                    {
                        new NavigliDialogOption(isHighlighted: true, name: "ok",(sender, args) =>
                        {
                            dialog.Close();
                        }),
                    });
                this.Find<Grid>("rootElement").Children.Add(dialog);
                dialog.ShowDialog();
            };
            
            NavigliButton Button_ShowDeviceTabButton = this.Find<NavigliButton>("Button_ShowDeviceTabButton");
            Button_ShowDeviceTabButton.ClickAction = (sender, args) =>
            {
                NavigliDialog dialog = null;
                dialog = new NavigliDialog(title: "堆垛录入", descriptionText: "无取回堆垛"+ Button_ShowDeviceTabButton.IsEnabled + "！", options: new List<NavigliDialogOption>()
                    {
                        new NavigliDialogOption(isHighlighted: true, name: "入库", (_, _) => {},
                                                new NavigliDialogEditOption(false, new List<NavigliDialogEditItem>(){
                                                    new NavigliDialogEditOptionTextBoxItem(){ ItemName="“一般叉车”<输入框参考值>", ItemValue="Amth", IsEditable=true } } ) ),
                        new NavigliDialogOption(isHighlighted: true, name: "继续", (_, _) => {}, new NavigliDialogEditOption(true, new List<NavigliDialogEditItem>(){
                                                    new NavigliDialogEditOptionTextBoxItem(){ ItemName="“一般叉车”<输入框参考值>", ItemValue="Toma", IsEditable=true } } ) ),
                        new NavigliDialogOption(name: "返回", (_, _) =>
                        {
                            dialog.Close();
                        })
                    });
                this.Find<Grid>("rootElement").Children.Add(dialog);
                dialog.ShowDialog();
            };

            NavigliButton TesTest = this.Find<NavigliButton>("xe_TesTest");
            TesTest.ClickAction = async (_, _) =>
            {
                try
                {
                    NavigliDialog dialog = null;
                    dialog = new NavigliDialog(title: "堆垛下盘", descriptionText: "无取回堆垛！", options: new List<NavigliDialogOption>()
                    {
                        new NavigliDialogOption(name: "返回", (_, _) =>
                        {
                            dialog.Close();
                        })
                    });
                    TesTest.IsEnabled = false;
                    this.Find<Grid>("rootElement").Children.Add(dialog);

                    NavigliDialog.NavigliDialogOptionImportantLevel dimID;
                    DialogCoverTopbar.IsVisible = true;
                    DialogCoverBody.IsVisible = true;
                    DialogCoverMenu.IsVisible = true;

                    dimID = await dialog.ShowDialog(defferCallback: (int identifier) =>
                    {
                        Action act = () =>
                        {
                            TesTest.IsEnabled = true;
                            DialogCoverTopbar.IsVisible = false;
                            DialogCoverBody.IsVisible = false;
                            DialogCoverMenu.IsVisible = false;
                            this.Find<Grid>("rootElement").Children.Remove(dialog);
                        };
                        Dispatcher.UIThread.Invoke(act);

                        return 0;
                    });
                }
                catch (Exception ex)
                {

                }
            };

#if DEBUG
            NavigliCheckBox IsAgeColumnVisibleCheckBox = this.Find<NavigliCheckBox>("xe_IsAgeColumnVisibleCheckBox");
            IsAgeColumnVisibleCheckBox.IsChecked = CommonUtil.IsAgeHidden;
            IsAgeColumnVisibleCheckBox.PropertyChanged += (_, args) =>
                {
                    if (args.Property.Name != nameof(IsAgeColumnVisibleCheckBox.IsChecked))
                    {
                        return;
                    }
                    bool evt = IsAgeColumnVisibleCheckBox.IsChecked == true;
                    lock (CommonUtil.IsAgeHiddenLock)
                    {
                        (Avalonia.Application.Current as IApp).Settings.AppSettings.IsAgeHidden = evt;
                        (Avalonia.Application.Current as IApp).SaveSettings();
                    }
                    CommonUtil.IsAgeHidden = evt;
                };
            NavigliCheckBox IsAgeColumnEnabledCheckBox = this.Find<NavigliCheckBox>("xe_IsAgeColumnEnabledCheckBox");
            IsAgeColumnEnabledCheckBox.IsChecked = ((Avalonia.Application.Current as IApp).Settings?.AppSettings?.IsAgeColumnEnabled ?? true);
            IsAgeColumnEnabledCheckBox.PropertyChanged += (_, args) =>
            {
                if (args.Property.Name != nameof(IsAgeColumnEnabledCheckBox.IsChecked))
                {
                    return;
                }
                bool evt = IsAgeColumnEnabledCheckBox.IsChecked == true;
                (Avalonia.Application.Current as IApp).Settings.AppSettings.IsAgeColumnEnabled = evt;
                (Avalonia.Application.Current as IApp).SaveSettings();

                if (!evt)
                {
                    NavigliDialog dialog = null;
                    dialog = NavigliDialog.showMessageDialog(title: "隐藏 role 栏", text: "请重启 Milan! ")
                        .AddCallback(dimID: 0, callback: (int identifier) => {
                            dialog.Close();
                            for (int i = 0; i < (Avalonia.Application.Current as IApp).MainWindow.Opened.Count; ++i)
                            {
                                (Avalonia.Application.Current as IApp).MainWindow.Opened[i].Close();
                            }
                            (Avalonia.Application.Current as IApp).MainWindow.Close();

                            (Avalonia.Application.Current as IApp).MainWindow = new MainWindow();

                            (Avalonia.Application.Current as IApp).MainWindow.Show();
                            (Avalonia.Application.Current as IApp).MainWindow.Restore();

                            return 0;
                        })
                        .ShowDialogWithOptions(parent: (Avalonia.Application.Current as IApp).MainWindow.Opened[0]);
                }
            };
#endif
        }

        private void ItalicVirtuals_Changed(object? sender, bool e)
        {
            #region 虚拟设备字体样式

            (Avalonia.Application.Current as IApp).Settings.AppSettings.IsItalicVirtuals = e;

            #endregion
        }

        private void RegisterItemsToDataTable()
        {
            // 查映射表全部写进去
            xe_DevicesList.Columns[0].CellType = new DataTableRolesCellType()
            {
                FilteringMode = DataTableCellFilteringMode.InvisibleWhenFilted,
                Primary = "LastName",
                Secondary = "FirstName",
                MinWidth = 300,
            };

            xe_DevicesList.Columns.Add(new DataTableColumn()
            {
                CellType = new DataTableTextAndButtonCellType()
                {
                    FilteringMode = DataTableCellFilteringMode.InvisibleWhenFilted,
                    TextColor = Brushes.Black,
                    ContentText = "Person",
                    ButtonText = "●",
                    ButtonClickAction = (sender, args) =>
                    {
                        NavigliDialog dialog = null;
                        dialog = new NavigliDialog(title: "同步请用关系设置", descriptionText: "在关系界面设置类型后，此项会自动填充。\n不能手动设置，之前展示的也只是暂时的内容！", options: new List<NavigliDialogOption>()
                        {
                            new NavigliDialogOption(name: "返回", (_, _) =>
                            {
                                dialog.Close();
                                DialogCoverTopbar.IsVisible = false;
                                DialogCoverBody.IsVisible = false;
                                DialogCoverMenu.IsVisible = false;
                            })
                        });
                        DialogCoverTopbar.IsVisible = true;
                        DialogCoverBody.IsVisible = true;
                        DialogCoverMenu.IsVisible = true;
                        this.Find<Grid>("rootElement").Children.Add(dialog);
                        dialog.ShowDialog();
                    },
                    IsButtonEnabledWhenDoubleClicked = false,
                    IsButtonEnabledWhenSingleClicked = false,
                    IsButtonVisibleWhenNoBorder = true,
                    IsGlobalSelectingMode = true,
                    SelectedState=TwoSideVisibilityStates.HideRight,
                },
                DisplayName = "表格带 Button 列（垂直）",
                Width = 160,
            });

            #region 虚拟设备拖动处理

            DragArea _dragArea = this.Find<DragArea>("xe_DragArea");
            Panel _virtualsDragDropHint = this.Find<Panel>("xe_VirtualEntitiesDragDropHint");
            _virtualsDragDropHint.ZIndex = 1;
            xe_VirtualEntitiesRootGrid.AddHandler(DragDrop.DragEnterEvent, (object? _, DragEventArgs evt) =>
            {
                evt.DragEffects = DragDropEffects.Move;
                _dragArea.StartDragging(ref _virtualsDragDropHint, evt);
            });

            #endregion

            xe_CheckBox_ItalicVirtuals.IsChecked = (Avalonia.Application.Current as IApp).Settings.AppSettings.IsItalicVirtuals;
            xe_CheckBox_ItalicVirtuals.PropertyChanged += (_, evt) =>
            {
                if (evt.Property.Name == nameof(xe_CheckBox_ItalicVirtuals.IsChecked))
                {
                    ItalicVirtuals_Changed(this, xe_CheckBox_ItalicVirtuals.IsChecked.Value);
                }
            };
            xe_DevicesList.UseStrictRulesForVirtuals = false;
            xe_DevicesList.UseManualSortingForNotFiltedDevices = true;

            xe_DevicesList.UseAgeColumn = (Avalonia.Application.Current as IApp).Settings.AppSettings.IsAgeColumnEnabled;
            xe_DevicesList.Columns[0].CustomCellPresenterTemplate = new FuncDataTemplate<DataTableRow>((item, namespcope) =>
            {
                if (!xe_DevicesList.IsCustomCellRenderable(item.RowItem))
                {
                    return null;
                }
                if (e_CustomCell(item.RowItem, out DataTableCellsPresenter? presenter))
                {
                    return presenter;
                }
                return null;
            });
            xe_DevicesList.CustomCellDataHashCalculationDelegate = (row) =>
            {
                if (e_CustomCell(row.RowItem, out DataTableCellsPresenter? presenter))
                {
                    return presenter!.GetHashCode();
                }
                return 0;
            };

            #region 是投影的custom cell
            bool e_CustomCell(IDataTableRowItem item, out DataTableCellsPresenter? presenter)
            {
                if (item.Type is not VirtualEntityTreeItemTypeEnum.FactEnvelope
                    and not VirtualEntityTreeItemTypeEnum.FactPackage
                    and not VirtualEntityTreeItemTypeEnum.FactPallet
                    and not VirtualEntityTreeItemTypeEnum.FactStackPallet
                    and not VirtualEntityTreeItemTypeEnum.FactPerson)
                {
                    presenter = null;
                    return false;
                }

                presenter = new DataTableCellsPresenter();
                {
                    presenter.Children.Add(new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("FirstName")
                    });

                    presenter.Children.Add(new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("LastName")
                    });

                    presenter.Children.Add(new TextBlock
                    {
                        Text = "This is non-Milan person, so it has custom view...",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        ClipToBounds = false,
                        MinWidth = 300
                    });
                }
                return true;
            }
            #endregion
        }

        private static TextBlock BuildInformationCell(string bindingPath, bool isVirtualDevice)
        {
            TextBlock cell = new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding(bindingPath),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(12, 0, 12, 0),
            };
            cell.Classes.Add("InformationCell");
            if (isVirtualDevice)
            {
                cell.Classes.Add("VirtualDevice");
            }
            return cell;
        }

        private static TextBlock BuildCityCell()
        {
            return new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("City")
            };
        }

        private static readonly FuncTemplate<Panel?> WrapItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel());

        private static Border BuildTitleCell()
        {
            return new Border
            {
                Background = new ImmutableSolidColorBrush(0xFF00FFFF),
                Child = new TextBlock
                {
                    [!TextBlock.TextProperty] = new Binding("Title")
                },
            };
        }

        private static NavigliBox BuildBadge()
        {
            NavigliBox box = new NavigliBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Height = 40,
                Width = 40,
                OutlineFeatures = NavigliBoxOutlineFeature.TopTooth | NavigliBoxOutlineFeature.BottomVoid,
                IsPaddingToBorder = true,
                Margin = new Thickness(5),
                CornerRadius = new CornerRadius(8),
                BorderBrush = new ImmutableSolidColorBrush(0xFFFF0000),
                CornerRadiusWithOutlineFeatures = new CornerRadius(8),
                BorderThickness = 1,
                Child = new TextBlock
                {
                    [!TextBlock.TextProperty] = new Binding(),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
            };
            box.Bind(NavigliBox.BackgroundProperty, box.GetResourceObservable("Level0Background"));
            return box;
        }
    }

    public static class ListExt
    {
        public static RangeCollection<T> ToRangeCollection<T>(this IEnumerable<T> item)
        {
            return new RangeCollection<T>(item);
        }
    }
}
