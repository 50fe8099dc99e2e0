/*
 * Builds the device list tab entirely in code: converters and styles are registered on the
 * control, and then the visual tree is built. The tree is a section container whose header holds
 * the offline add-device controls, a filter toggle and a global sampling-rate drop-down, with a
 * multi-select data table as its body. Bindings without an explicit source resolve against the
 * tab's DataContext. The row context menu mixes two kinds of binding: those sourced from this
 * control reach the tab's view model through "DataContext.", and the rest resolve against the
 * menu's own data context. Styles are added before any child is created, and the styled classes
 * are assigned later by the cell templates.
 */
using System;
using System.Text.Json;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;
using TelbeVo.XamlUtils;
using TelbeVo.Converters;
using ViewModels.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Controls.Common;
using ViewModels.Devices;
using Model.Devices;
using Avalonia.Controls.Primitives;
using TelbeVo.Utils;
using SentryMonitoring;
using TelbeVo.Views;
using EntityModels.Devices;
using System.Linq;
using Sentry;
using ViewModels.Common.LeaderFollower;
using static EntityModels.Devices.DeviceClockFrequencyCapability;
using AppResources = TelbeVo.Properties.Resources;

namespace TelbeVo.Controls.Devices
{
    public partial class DevicesMainTab : UserControl
    {
        /// <summary>
        /// Names are registered in a fresh NameScope so that lookups by name such as
        /// "xe_DevicesList" succeed on a tree built without XAML. The delete hot key runs
        /// UnloadEntityCommand only while Session.IsOfflineMode is true. Ctrl+F, or Cmd+F on macOS,
        /// toggles the filters, and the tooltip text follows the same platform choice. The media
        /// clock and sampling rate columns take the same resource for MinWidth and MaxWidth, so
        /// their width is fixed. "!!" on IsFirmwareUpgradeSupported turns the value into a bool,
        /// and the firmware entry is enabled only when it is supported, the session is writable and
        /// the selected devices match.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            Name = "thisControl";
            nameScope.Register("thisControl", this);

            Resources.Add("SelectableClockSourcesConverter", new SelectableClockSourcesConverter());
            Resources.Add("CollectionCountOverConverter", new CollectionCountOverConverter());
            Resources.Add("IsEqualEnumConverter", new IsEqualEnumConverter());
            Resources.Add("IsNotEqualEnumConverter", new IsNotEqualEnumConverter());
            Resources.Add("SamplingRateStateToStringConverter", new SamplingRateStateToStringConverter());
            Resources.Add("ClockDomainNameConverter", new ClockDomainNameConverter());
            Resources.Add("SystemNameConverter", new SystemNameConverter());
            Resources.Add("IncompabilityReasonsListConverter", new IncompabilityReasonsListConverter());
            Resources.Add("EnableConfigConverter", new EnableConfigConverter());

            var deleteHotKey = new HotKeyDefinition { KeyGesture = KeyGesture.Parse("delete") };
            deleteHotKey.Bind(HotKeyDefinition.CommandProperty, new Binding("UnloadEntityCommand"), this);
            deleteHotKey.Bind(HotKeyDefinition.IsEnabledProperty, new Binding("Session.IsOfflineMode"), this);
            HotKey.GetDefinitions(this).Add(deleteHotKey);

            AddStyles();

            var section = new MainSectionContainer { Header = AppResources.DevicesTab_DeviceListHeader };
            Content = section;

            // Offline mode: manual device adding
            var offlineModeOptions = new StackPanel { Name = "xe_OfflineModeOptions", Orientation = Orientation.Horizontal };
            nameScope.Register("xe_OfflineModeOptions", offlineModeOptions);
            offlineModeOptions.Bind(Visual.IsVisibleProperty, new Binding("Session.IsOfflineMode"));

            var offlineModeTip = new TeachingTip
            {
                Placement = PlacementMode.BottomEdgeAlignedRight,
                HorizontalOffset = 24
            };
            offlineModeTip.Bind(TeachingTip.IsVisibleProperty, new Binding("IsOfflineModeTipVisible"), offlineModeOptions);
            var offlineModeTipRoot = new TeachingTipRoot
            {
                Title = AppResources.TeachingTip_OfflineMode_Header,
                Content = AppResources.TeachingTip_OfflineMode_Content3
            };
            offlineModeTip.Content = offlineModeTipRoot;
            offlineModeTipRoot.Bind(TeachingTipRoot.ButtonRemindLaterCommandProperty, new Binding("RemindLaterOfflineModeTipCommand"), offlineModeOptions);
            offlineModeTipRoot.Bind(TeachingTipRoot.ButtonAcceptCommandProperty, new Binding("AcceptOfflineModeTipCommand"), offlineModeOptions);
            TeachingBehaviors.GetTips(offlineModeOptions).Add(offlineModeTip);

            var addDeviceLabel = new TextBlock
            {
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                Text = AppResources.DevicesTab_DeviceList_AddDevice,
                Margin = new Thickness(0, 0, 7, 0)
            };
            addDeviceLabel.Classes.Add("PrimaryLabel");
            offlineModeOptions.Children.Add(addDeviceLabel);

            var addDevicesButton = new NavigliButton
            {
                Name = "xe_AddDevicesButton",
                IconPath = "/Assets/Icons/add.svg",
                IconHeight = 14
            };
            nameScope.Register("xe_AddDevicesButton", addDevicesButton);
            addDevicesButton.Classes.Add("Level1");
            addDevicesButton.Classes.Add("ToolTipFix");
            addDevicesButton.Bind(Button.CommandProperty, new Binding("AddDevicesCommand"));
            offlineModeOptions.Children.Add(addDevicesButton);

            section.ActionControls.Add(offlineModeOptions);

            // Filter toggle
            var filterButton = new NavigliToggleButton { Name = "FilterButton" };
            nameScope.Register("FilterButton", filterButton);
            filterButton.Bind(ToggleButton.IsCheckedProperty, new Binding("ShowFilters"));
            filterButton.IconPath = "/Assets/Icons/filter.svg";
            filterButton.Classes.Add("Level1");
            filterButton.Bind(Button.CommandProperty, new Binding("ToggleFiltersCommand"));
            ToolTip.SetTip(filterButton, new HotKeyToolTipExtension(AppResources.ToolTip_FilterDevices, "Ctrl+F") { macOS = "Cmd+F" }.ProvideValue(null!));
            HotKey.SetKeyGesture(filterButton, KeyGesture.Parse(OperatingSystem.IsMacOS() ? "Cmd+F" : "Ctrl+F"));
            section.ActionControls.Add(filterButton);

            // Global sampling rate
            var samplingRateDropDown = new NavigliDropDown
            {
                Name = "ComboBox_Global_Sampling_Rate",
                MinWidth = 100
            };
            nameScope.Register("ComboBox_Global_Sampling_Rate", samplingRateDropDown);
            samplingRateDropDown.Bind(NavigliDropDown.CommandProperty, new Binding("SetGlobalSamplingRateCommand"));
            samplingRateDropDown.SupressSelectionChangedEventWhenCommandInvoked = true;
            samplingRateDropDown.Bind(ItemsControl.ItemsSourceProperty, new Binding("GlobalSamplingRates"));
            samplingRateDropDown.Classes.Add("Level1");
            samplingRateDropDown.BindClass("isWarning", new Binding("IsGlobalSamplingRateWarning"), null);
            samplingRateDropDown.Bind(InputElement.IsEnabledProperty, new Binding("!Session.IsReadOnly"));
            samplingRateDropDown.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedGlobalSamplingRate"));
            ToolTip.SetTip(samplingRateDropDown, AppResources.DevicesTab_SamplingRate_ComboBox_Tooltip);
            samplingRateDropDown.ItemTemplate = SamplingRateItemTemplate();
            section.ActionControls.Add(samplingRateDropDown);

            // Devices table
            var devicesList = new DataTable { Name = "xe_DevicesList" };
            section.Content = devicesList;
            nameScope.Register("xe_DevicesList", devicesList);
            devicesList.Bind(DataTable.ItemsSourceProperty, new Binding("Devices"));
            devicesList.Classes.Add("DefaultDataTableStyle");
            devicesList.Classes.Add("DevicesGrid");
            devicesList.Bind(DataTable.ColumnsWidthProperty, new Binding("ColumnsWidth"));
            devicesList.Bind(DataTable.SortingIndexProperty, new Binding("SortingIndex"));
            devicesList.Bind(DataTable.SelectedItemsProperty, new Binding("SelectedDevices"));
            devicesList.SelectionMode = DataTableSelectionMode.Multi;
            devicesList.Bind(DataTable.ShowFiltersProperty, new Binding("ShowFilters"));
            devicesList.UseDefaultSortingValue = true;
            devicesList.Bind(DataTable.SortingDirectionProperty, new Binding("SortingDirection"));
            devicesList.Bind(DataTable.SortingDelegateProperty, new Binding("SortingDelegate"));

            var nonMilanRowTemplate = NonMilanRowTemplate();
            nonMilanRowTemplate.DataType = typeof(DevicesTabObservableDevice);
            devicesList.AlternateTemplates.Add(new NonMilanDataTemplate { Template = nonMilanRowTemplate });

            var notControllableRowTemplate = NotControllableRowTemplate();
            notControllableRowTemplate.DataType = typeof(DevicesTabObservableDevice);
            devicesList.AlternateTemplates.Add(new NotControllableDataTemplate { Template = notControllableRowTemplate });

            // Row context menu
            var deviceFlyout = new NavigliFlyout();
            var deviceContextMenu = new DeviceContextMenu();
            deviceFlyout.Content = deviceContextMenu;
            deviceContextMenu.Bind(DeviceContextMenu.IsIdentifyDisplayedProperty, new Binding("DataContext.IsConnected") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeDisplayedProperty, new Binding("DataContext.IsConnected") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IsResetConfigurationDisplayedProperty, new Binding("DataContext.IsAdvancedMode") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IsUnloadEntityDisplayedProperty, new Binding("!DataContext.IsConnected") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IsResetConfigurationEnabledProperty, new Binding("!DataContext.Session.IsReadOnly") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IdentifyCommandProperty, new Binding("DataContext.IdentifyCommand") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.FirmwareUpgradeCommandProperty, new Binding("DataContext.FirmwareUpgradeCommand") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.ResetConfigurationCommandProperty, new Binding("DataContext.ResetConfigurationCommand") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.UnloadEntityCommandProperty, new Binding("DataContext.UnloadEntityCommand") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeSupportedProperty, new Binding("!!IsFirmwareUpgradeSupported"));
            deviceContextMenu.Bind(DeviceContextMenu.IsFirmwareUpdateDevicesMismatchProperty, new Binding("!DataContext.SelectedDevicesMatch") { Source = this });
            deviceContextMenu.Bind(DeviceContextMenu.CommandParameterProperty, new Binding());
            deviceContextMenu.Bind(DeviceContextMenu.IsFirmwareUpgradeEnabledProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("!!IsFirmwareUpgradeSupported"),
                    new Binding("!DataContext.Session.IsReadOnly") { Source = this },
                    new Binding("DataContext.SelectedDevicesMatch") { Source = this }
                }
            });
            deviceContextMenu.Bind(DeviceContextMenu.IsIdentifyEnabledProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("!IsIdentifying"),
                    new Binding("!DataContext.Session.IsReadOnly") { Source = this }
                }
            });
            devicesList.ItemContextFlyout = deviceFlyout;

            // Columns
            var mediaClockColumn = new DataTableColumn
            {
                Title = AppResources.DevicesTab_DeviceListHeader_MediaClock,
                MinWidth = StaticDouble("DeviceTab_ClockMinWidth"),
                MaxWidth = StaticDouble("DeviceTab_ClockMinWidth"),
                IsFilterVisible = false
            };
            mediaClockColumn.CellTemplate = MediaClockCellTemplate();
            devicesList.ColumnsDefinition.Add(mediaClockColumn);

            var nameColumn = new DataTableColumn
            {
                Key = "Name",
                Title = AppResources.DevicesTab_DeviceListHeader_Name,
                MinWidth = 70,
                SortingMemberPath = "Name",
                FilteringMemberPath = "Name"
            };
            nameColumn.Bind(DataTableColumn.FilterProperty, new Binding("NameFilter"), devicesList);
            nameColumn.CellTemplate = NameCellTemplate();
            devicesList.ColumnsDefinition.Add(nameColumn);

            var vendorAndTypeColumn = new DataTableColumn
            {
                Key = "VendorAndType",
                Title = AppResources.DevicesTab_DeviceListHeader_VendorAndType,
                MinWidth = StaticDouble("DeviceTab_VendorAndTypeMinWidth"),
                Width = new GridLength(1, GridUnitType.Star),
                SortingMemberPath = "VendorAndType",
                FilteringMemberPath = "VendorAndType"
            };
            vendorAndTypeColumn.Bind(DataTableColumn.FilterProperty, new Binding("VendorAndTypeFilter"), devicesList);
            vendorAndTypeColumn.CellTemplate = VendorAndTypeCellTemplate();
            devicesList.ColumnsDefinition.Add(vendorAndTypeColumn);

            var systemColumn = new DataTableColumn
            {
                Key = "System",
                Title = AppResources.DevicesTab_DeviceListHeader_System,
                MinWidth = StaticDouble("DeviceTab_SystemMinWidth"),
                SortingMemberPath = "SystemInfo.Name",
                FilteringMemberPath = "SystemInfo.Name"
            };
            systemColumn.Bind(DataTableColumn.FilterProperty, new Binding("SystemFilter"), devicesList);
            systemColumn.Bind(DataTableColumn.IsVisibleProperty, new Binding("IsSystemColumnVisible"), devicesList);
            systemColumn.Bind(DataTableColumn.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("IsSystemColumnVisible"),
                    new Binding("IsAdvancedMode")
                }
            }, devicesList);
            systemColumn.CellTemplate = SystemCellTemplate();
            devicesList.ColumnsDefinition.Add(systemColumn);

            var firmwareColumn = new DataTableColumn
            {
                Key = "Firmware",
                Title = AppResources.DevicesTab_DeviceListHeader_Firmware,
                MinWidth = StaticDouble("DeviceTab_FirmwareMinWidth"),
                SortingMemberPath = "Firmware"
            };
            firmwareColumn.Bind(DataTableColumn.IsVisibleProperty, new Binding("IsConnected"), devicesList);
            firmwareColumn.FilteringMemberPath = "Firmware";
            firmwareColumn.Bind(DataTableColumn.FilterProperty, new Binding("FirmwareFilter"), devicesList);
            firmwareColumn.CellTemplate = FirmwareCellTemplate();
            devicesList.ColumnsDefinition.Add(firmwareColumn);

            var certificationColumn = new DataTableColumn
            {
                Title = AppResources.DevicesTab_DeviceListHeader_MilanCertification,
                MinWidth = StaticDouble("DeviceTab_MilanCertificationMinWidth"),
                IsFilterVisible = false
            };
            certificationColumn.CellTemplate = MilanCertificationCellTemplate();
            devicesList.ColumnsDefinition.Add(certificationColumn);

            var configurationColumn = new DataTableColumn
            {
                Title = AppResources.DevicesTab_DeviceListHeader_Configuration,
                MinWidth = StaticDouble("DeviceTab_ConfigurationMinWidth"),
                IsFilterVisible = false
            };
            configurationColumn.Bind(DataTableColumn.IsEnabledProperty, new Binding("IsConnected"), devicesList);
            configurationColumn.CellTemplate = ConfigurationCellTemplate();
            devicesList.ColumnsDefinition.Add(configurationColumn);

            var samplingRateColumn = new DataTableColumn
            {
                Title = AppResources.DevicesTab_DeviceListHeader_SamplingRate,
                MinWidth = StaticDouble("DeviceTab_SamplingMinWidth"),
                MaxWidth = StaticDouble("DeviceTab_SamplingMinWidth"),
                IsFilterVisible = false
            };
            samplingRateColumn.CellTemplate = SamplingRateCellTemplate();
            devicesList.ColumnsDefinition.Add(samplingRateColumn);
        }

        /// <summary>
        /// Styles live on this control, so they reach only the cells and buttons created inside
        /// this tab.
        /// </summary>
        private void AddStyles()
        {
            // Or gives both information cell classes the shared font, 12pt size, Gray5 colour and
            // ellipsis trimming in a single style.
            Styles.Add(new Style(x => Selectors.Or(
                x.OfType<TextBlock>().Class("InformationCell"),
                x.OfType<TextBlock>().Class("NonMilanInformationCell")))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, StaticResource("DefaultFontFamily")),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray5Brush")),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis)
                }
            });

            // Only the InformationCell class turns Gray0 in a selected row, so
            // NonMilanInformationCell text keeps Gray5 when selected.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("InformationCell"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Class("DataTableSelected"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray0Brush"))
                        }
                    }
                }
            });

            // A LeaderButton in a selected row takes the Gray0 foreground.
            Styles.Add(new Style(x => x.OfType<LeaderButton>().Class("DataTableSelected"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Gray0Brush"))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class(":cannotBeALeaderForFrequency").Template().OfType<NavigliButton>().Name("PART_Button"))
                    {
                        // With the :cannotBeALeaderForFrequency pseudo-class, the template's
                        // PART_Button icon is Gray0 in its normal, pointer-over and flyout-opened
                        // states alike, so hovering or opening the flyout does not change it
                        // inside a selected row.
                        Setters =
                        {
                            new Setter(NavigliButton.IconBrushProperty, new DynamicResourceExtension("Gray0Brush")),
                            new Setter(StateBrushes.PointerOverIconProperty, new DynamicResourceExtension("Gray0Brush")),
                            new Setter(StateBrushes.FlyoutOpenedIconProperty, new DynamicResourceExtension("Gray0Brush"))
                        }
                    }
                }
            });

            // The name cell is an editable TextBox with no border and a fully transparent
            // background (alpha 0x00), so it reads as plain text until it gets focus or
            // pointer-over.
            Styles.Add(new Style(x => x.OfType<TextBox>().Class("DeviceNameCell"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.FontFamilyProperty, StaticResource("DefaultFontFamily")),
                    new Setter(TemplatedControl.FontSizeProperty, 13d),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Gray6Brush")),
                    new Setter(TextBox.CaretBrushProperty, new DynamicResourceExtension("Purple4Brush")),
                    new Setter(TextBox.SelectionBrushProperty, new DynamicResourceExtension("Purple1Brush")),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)),
                    new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu))
                },
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<DockPanel>().Name("PART_InnerDockPanel"))
                    {
                        // Centres the template's inner dock panel so the text lines up vertically
                        // with the other cells in the row.
                        Setters =
                        {
                            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)
                        }
                    },
                    new Style(x => x.Nesting().Class(":focus").Template().OfType<Border>().Name("PART_BorderElement"))
                    {
                        Setters =
                        {
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("Purple4Brush")),
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Gray1Brush"))
                        }
                    },
                    new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("PART_BorderElement"))
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu))
                        }
                    },
                    new Style(x => x.Nesting().Class("DataTableSelected"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Gray0Brush"))
                        },
                        Children =
                        {
                            new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("PART_BorderElement"))
                            {
                                // In a selected row, pointer-over gives the border a Purple3
                                // background.
                                Setters =
                                {
                                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Purple3Brush"))
                                }
                            },
                            new Style(x => x.Nesting().Class(":focus"))
                            {
                                Setters =
                                {
                                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Gray6Brush"))
                                },
                                Children =
                                {
                                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BorderElement"))
                                    {
                                        // Once focused inside a selected row, the edit box goes
                                        // back to Gray6 text on Gray1, with a Purple2 border
                                        // instead of the Purple4 used outside a selection.
                                        Setters =
                                        {
                                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("Purple2Brush")),
                                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Gray1Brush"))
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            // Name text for non-Milan rows gets the same font and size as the editable name cell
            // but cannot be edited, and it has no selected-row variant.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("NonMilanName"))
            {
                Setters =
                {
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(TextBlock.FontFamilyProperty, StaticResource("DefaultFontFamily")),
                    new Setter(TextBlock.FontSizeProperty, 13d),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray6Brush")),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis)
                }
            });

            // The non-certified Milan icon sets its path, 16×16 size, orange colour and tooltip
            // through the style, so a cell only needs to add the class.
            Styles.Add(new Style(x => x.OfType<Common.Svg>().Class("isMilan"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 16d),
                    new Setter(Layoutable.HeightProperty, 16d),
                    new Setter(Common.Svg.PathProperty, "/Assets/Icons/ic-Milan-non-certified.svg"),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Orange4")),
                    new Setter(ToolTip.TipProperty, AppResources.DevicesTab_MilanIcon_Hint)
                }
            });

            // The certified icon uses Purple4, switches to Gray0 in a selected row and shows a
            // different tooltip from isMilan.
            Styles.Add(new Style(x => x.OfType<Common.Svg>().Class("isMilanCertified"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 16d),
                    new Setter(Layoutable.HeightProperty, 16d),
                    new Setter(Common.Svg.PathProperty, "/Assets/Icons/ic-Milan-certified.svg"),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Purple4")),
                    new Setter(ToolTip.TipProperty, AppResources.DevicesTab_CertMilanIcon_Hint)
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("DataTableSelected"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Gray0Brush"))
                        }
                    }
                }
            });

            // The sampling rate value is shown in Purple4 and turns Gray0 when its row is
            // selected.
            Styles.Add(new Style(x => x.OfType<TextBlock>().Class("SamplingRateValue"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, StaticResource("DefaultFontFamily")),
                    new Setter(TextBlock.FontSizeProperty, 13d),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Purple4Brush"))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("DataTableSelected"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Gray0Brush"))
                        }
                    }
                }
            });

            // Applies to every cells presenter below a DevicesGrid table that carries the
            // NotControllableRow class.
            Styles.Add(new Style(x => x.OfType<DataTable>().Class("DevicesGrid"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<DataTableCellsPresenter>().Class("NotControllableRow"))
                    {
                        // Gray2 marks the row, and IgnoreSelection is set to true on its cells
                        // presenter.
                        Setters =
                        {
                            new Setter(Panel.BackgroundProperty, new DynamicResourceExtension("Gray2")),
                            new Setter(DataTableCellsPresenter.IgnoreSelectionProperty, true)
                        }
                    }
                }
            });

            // Applies only to drop-downs given the DropDownSelectionTint class.
            Styles.Add(new Style(x => x.OfType<NavigliDropDown>().Class("DropDownSelectionTint"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Class("DataTableSelected"))
                    {
                        // In a selected row, the drop-down's flyout-opened background becomes
                        // Purple3.
                        Setters =
                        {
                            new Setter(StateBrushes.FlyoutOpenedBackgroundProperty, new DynamicResourceExtension("Purple3Brush"))
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reads an application-level resource once, at the time of the call. Unlike the
        /// DynamicResourceExtension brushes, the value does not follow later resource changes. It
        /// returns null when there is no current Application.
        /// </summary>
        private static object? StaticResource(string key) => Application.Current?.FindResource(key);

        private static double StaticDouble(string key) => Convert.ToDouble(StaticResource(key));
    }
}
