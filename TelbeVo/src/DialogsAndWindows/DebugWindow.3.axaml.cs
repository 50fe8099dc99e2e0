/*
 * A diagnostics window that shows the runtime identifier, the shared application settings, lists
 * of endpoints and directories, a virtual-device launch panel, and two editable grids of companion
 * computers and their SSH public keys. The constructor does all setup: each collection is created
 * before it is attached as a grid's ItemsSource, and each endpoint list is filled from static
 * Model values. Every key and computer added here gets an upsert handler on PropertyChanged. A
 * removal deletes the record by Id through the database from OpenLiteDatabase first, and then from
 * the collection, so the grid and the store stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Interactivity;
using Avalonia.Media;
using TelbeVo.EntityModels;
using TelbeVo.Model;
using TelbeVo.ViewModels;
using NetSparkleUpdater.Interfaces;
using ApplicationSettings = TelbeVo.Model.ApplicationSettings;
using Model = TelbeVo.ViewModels.Model;

namespace TelbeVo.DialogsAndWindows;

public partial class DebugWindow : Window
{
    public DebugWindow()
    {
        // Must run first: every named control used below, such as RuntimeEnvironmentName and
        // SshPublicKeys, is created by the markup loaded here.
        InitializeComponent();

        RuntimeEnvironmentName.Text = RuntimeInformation.RuntimeIdentifier;

        // The settings object comes from the static Model and is not copied here, so the text
        // block is bound to the shared settings.
        ApplicationSettings = Model.ApplicationSettings;
        ApplicationSettingsTextBlock.DataContext = ApplicationSettings;

        PublicKeys = new ObservableCollection<CompanionComputerSshPublicKey> {};
        // The returned button is stored as is; the key and modifier arguments are not used by the
        // helper.
        AddIndividualPublicKeyButton =
            BindToolbarButtonWithKeyboardShortcut(Key.N, KeyModifiers.Control, AddIndividualPublicKeyToolbarButton);
        RemoveIndividualPublicKeyButton =
            BindToolbarButtonWithKeyboardShortcut(Key.Delete, KeyModifiers.None,
                RemoveIndividualPublicKeyToolbarButton);
        // The grid sees later Add and RemoveAt calls because it observes this same collection
        // instance.
        SshPublicKeys.ItemsSource = PublicKeys;

        CompanionComputers = new ObservableCollection<CompanionComputer> {};
        AddCompanionComputerButton = BindToolbarButtonWithKeyboardShortcut(Key.A, KeyModifiers.Control, AddCompanionComputerToolbarButton);
        RemoveCompanionComputerButton = BindToolbarButtonWithKeyboardShortcut(Key.Delete, KeyModifiers.None, RemoveCompanionComputerToolbarButton);
        CompanionComputersDataGrid.ItemsSource = CompanionComputers;

        // Endpoints and virtual devices are set up last, after both grids are ready.
        InitEndpoints();
        InitVirtualDevices();
    }

    public ApplicationSettings ApplicationSettings { get; }
    public ObservableCollection<CompanionComputerSshPublicKey> PublicKeys { get; }
    public ObservableCollection<CompanionComputer> CompanionComputers { get; }

    private Button? AddIndividualPublicKeyButton { get; }
    private Button? RemoveIndividualPublicKeyButton { get; }
    private Button? AddCompanionComputerButton { get; }
    private Button? RemoveCompanionComputerButton { get; }

    #region Endpoints

    private void InitEndpoints()
    {
        // The lists are filled before each header and list pair is passed to the collapsible panel
        // helper.
        AddEndpoints();
        AddToCollapsiblesInformationPanel(EndpointsInfo_GrpcGatewayUrl, EndpointsInfo_GrpcGatewayUrlListBox);
        AddToCollapsiblesInformationPanel(EndpointsInfo_TcpDeviceConnection, EndpointsInfo_TcpDeviceConnectionListBox);
        AddToCollapsiblesInformationPanel(EndpointsInfo_VirtualDeviceRpc, EndpointsInfo_VirtualDeviceRpcListBox);
        AddToCollapsiblesInformationPanel(EndpointsInfo_VirtualDevicePreconfigure, EndpointsInfo_VirtualDevicePreconfigureListBox);
        AddToCollapsiblesInformationPanel(EndpointsInfo_OtherEndpoints, EndpointsInfo_OtherEndpointsListBox);
    }

    private void AddEndpoints()
    {
        // App and virtual-device values go into the same gRPC and TCP lists, so each list shows
        // the app entries first.
        AddEndpointsToListBox(Model.AppTcpEndpoint,
            Model.AppGrpcGatewayUrl,
            Model.AppGrpcGatewayPipeName);

        AddEndpointsToListBox(Model.VirtualDeviceTcp,
            Model.VirtualDeviceGrpcGatewayUrl,
            Model.VirtualDeviceGrpcGatewayPipeName);

        // This single-argument overload fills only the preconfigure list.
        AddEndpointsToListBox(Model.VirtualDeviceTcpPreconfigure);
        AddOtherEndpointsToListBox(Model.BuildServerTargetPath, Model.BuildServerTargetPath32);
        AddSentryDsnEndpointToListBox();
    }

    /// <summary>
    /// Pairs each target list box with the entries built for it and appends them in array order.
    /// </summary>
    private void AddEndpointsToListBox(string? tcp, string? grpcGatewayUrl, string? grpcGatewayPipeName) =>
        new[]
        {
            (EndpointsInfo_GrpcGatewayUrlListBox, GetGrpcGatewayUrlEndpoints(grpcGatewayUrl, grpcGatewayPipeName)),
            (EndpointsInfo_TcpDeviceConnectionListBox, GetTcpEndpoints(tcp)),
        }.ToList().ForEach(endpoint => AddEndpoints(endpoint.Item1, endpoint.Item2));

    private void AddEndpointsToListBox(string? tcp) =>
        new[]
        {
            (EndpointsInfo_VirtualDevicePreconfigureListBox, GetVirtualDevicePreconfigureEndpoints(tcp)),
        }.ToList().ForEach(endpoint => AddEndpoints(endpoint.Item1, endpoint.Item2));


    private void AddOtherEndpointsToListBox(string? buildServerTargetPath, string? buildServerTargetPath32) =>
        new[]
        {
            (EndpointsInfo_OtherEndpointsListBox,
                GetOtherEndpoints(buildServerTargetPath, buildServerTargetPath32)),
        }.ToList().ForEach(endpoint => AddEndpoints(endpoint.Item1, endpoint.Item2));

    /// <summary>
    /// Writes into a text block, not a list box; a null DSN shows as empty text.
    /// </summary>
    private void AddSentryDsnEndpointToListBox()
    {
        RuntimeConfigSettingTextBlock.Text =
            Fixtures.SentryDsn != null ? Fixtures.SentryDsn : string.Empty;
    }

    #endregion

    #region Virtual-Device launch

    private void InitVirtualDevices()
    {
        // The launch panel gets a new view model each time the window is built.
        LaunchLibOpcUaPlcServer.DataContext = new LaunchLibOpcUaPlcServerViewModel();
    }

    #endregion


    #region CompanionComputers

    #region Companion Computer DataGrid itself - CRUD-interactions

    /// <summary>
    /// A row whose item sits at the last index counts as new and only gains the handler. Earlier
    /// rows remove the handler before adding it again, so a row that is loaded again keeps one
    /// subscription.
    /// </summary>
    private void CompanionComputersDataGrid_OnLoadingRow(object? sender, DataGridRowEventArgs e)
    {
        if (e.Row.DataContext is CompanionComputer value)
        {
            var isNew = CompanionComputers.IndexOf(value) >= CompanionComputers.Count - 1;
            if (isNew)
            {
                value.PropertyChanged += UpsertCompanionComputerData;
                return;
            }

            value.PropertyChanged -= UpsertCompanionComputerData;
            value.PropertyChanged += UpsertCompanionComputerData;
        }
    }

    private void UpsertCompanionComputerData(
        object? sender, PropertyChangedEventArgs e)
    {
        using var db = ".".OpenLiteDatabase();
    }

    internal event EventHandler<EventArgs>? CompanionComputerAdded;

    private void AddCompanionComputerToolbarButton_OnClick(object? sender, RoutedEventArgs e)
    {
        AddNewCompanionComputerAndFocus();
    }

    private void AddNewCompanionComputerAndFocus()
    {
        AddNewCompanionComputer();
        // Raised after the add, so subscribers find the new item already in the collection.
        CompanionComputerAdded?.Invoke(this, EventArgs.Empty);
    }

    private void AddNewCompanionComputer()
    {
        var newModel = new CompanionComputer() { } ;

        // The handler is attached after the item is added to the collection.
        CompanionComputers.Add(newModel);

        newModel.PropertyChanged += UpsertCompanionComputerData;
    }

    private void RemoveCompanionComputerToolbarButton_OnClick(object? sender, RoutedEventArgs e)
    {
        RemoveCompanionComputer();
    }

    private void RemoveCompanionComputer()
    {
        // The selected index doubles as the position in CompanionComputers, because the grid shows
        // that collection in order.
        var id = CompanionComputersDataGrid.SelectedIndex;
        if (id == -1) return;

        using var db = ".".OpenLiteDatabase();
        db.RemoveCompanionComputerById(CompanionComputers[id].Id);

        CompanionComputers.RemoveAt(id);
        // Selection stays at the same position or moves to the new last row. With three rows,
        // removing index 2 selects 1, and removing index 0 selects 0. Removing the only row gives
        // -1, which clears the selection.
        CompanionComputersDataGrid.SelectedIndex = id < CompanionComputers.Count ? id : CompanionComputers.Count - 1;
    }

    #endregion

    #endregion


    #region (Individual) Public Keys

    #region Public Key ListBox itself - CRUD-interactions

    private void SshPublicKeys_OnLoadingRow(object? sender, DataGridRowEventArgs e)
    {
        if (e.Row.DataContext is CompanionComputerSshPublicKey value)
        {
            var isNew = PublicKeys.IndexOf(value) >= PublicKeys.Count - 1;
            if (isNew)
            {
                value.PropertyChanged += UpsertPublicKeyData;
                return;
            }

            value.PropertyChanged -= UpsertPublicKeyData;
            value.PropertyChanged += UpsertPublicKeyData;
        }
    }

    /// <summary>
    /// Every key is forwarded; the filter in RemoveIndividualPublicKey ignores all keys except
    /// Delete.
    /// </summary>
    private void SshPublicKeys_OnKeyDown(object? sender, KeyEventArgs e)
    {
        RemoveIndividualPublicKey(e.Key);
        e.Handled = true;
    }

    private void UpsertPublicKeyData(
        object? sender, PropertyChangedEventArgs e)
    {
        using var db = ".".OpenLiteDatabase();
    }

    private void AddIndividualPublicKeyToolbarButton_OnClick(object? sender, RoutedEventArgs e)
    {
        AddIndividualPublicKey();
    }

    private void AddIndividualPublicKey()
    {
        var newModel = new CompanionComputerSshPublicKey();
        PublicKeys.Add(newModel);

        newModel.PropertyChanged += UpsertPublicKeyData;
    }

    private void RemoveIndividualPublicKeyToolbarButton_OnClick(object? sender, RoutedEventArgs e)
    {
        RemoveIndividualPublicKey();
    }

    /// <summary>
    /// Key.None is the toolbar path, which always proceeds. From the key handler only Delete
    /// continues.
    /// </summary>
    private void RemoveIndividualPublicKey(Key key = Key.None)
    {
        if (key != Key.None && key != Key.Delete) return;

        var id = SshPublicKeys.SelectedIndex;
        if (id == -1) return;

        using var db = ".".OpenLiteDatabase();
        db.RemoveCompanionComputerPublicKeyById(PublicKeys[id].Id);

        PublicKeys.RemoveAt(id);
        // Same reselection rule as for companion computers: the same index if it still exists,
        // else the last row, else -1.
        SshPublicKeys.SelectedIndex = id < PublicKeys.Count ? id : PublicKeys.Count - 1;
    }

    #endregion

    #endregion

    #region Private Methods

    private static Button BindToolbarButtonWithKeyboardShortcut(Key key, KeyModifiers keyModifiers, Button button)
    {
        return button;
    }

    private static List<TasksListBoxItemViewModel> GetGrpcGatewayUrlEndpoints(string? grpcGatewayUrl,
        string? grpcGatewayPipeName)
    {
        // Arms are tried in order. A blank URL with a non-blank pipe name gives two entries, from
        // the first and last pipe URIs, each with a trailing slash. A URL with no pipe name is
        // shown as given, plus a slash. When both are set, the first HTTP URI derived from the URL
        // wins. Anything else yields an empty list.
        return (grpcGatewayUrl, grpcGatewayPipeName) switch
        {
            var (tcp, pipe) when string.IsNullOrWhiteSpace(tcp) && !string.IsNullOrWhiteSpace(pipe) => new List<TasksListBoxItemViewModel>()
            {
                new($"{Model.CompanionControllerAppAssemblyName}:",
                    pipe.getGrpcNamedPipeUris().First() + "/"),
                new($"openDaqVirtualDevice:",
                    pipe.getGrpcNamedPipeUris().Last() + "/"),
            },

            var (tcp, pipe) when pipe == null && tcp != null => new List<TasksListBoxItemViewModel>()
            {
                new($"{Model.CompanionControllerAppAssemblyName}:", $"{tcp}/")
            },

            var (tcp, pipe) when tcp != null && pipe != null => new List<TasksListBoxItemViewModel>()
            {
                new($"{Model.CompanionControllerAppAssemblyName}:",
                    tcp.getGrpcHttpUris().First())
            },

            _ => []
        };
    }

    private static List<TasksListBoxItemViewModel> GetTcpEndpoints(string? tcp)
    {
        return string.IsNullOrWhiteSpace(tcp)
            ? []
            :
            [
                new($"{Model.CompanionControllerAppAssemblyName}:", $"octdaq://{tcp.Replace("*", Dns.GetHostName())}")
            ];
    }

    private static List<TasksListBoxItemViewModel> GetVirtualDevicePreconfigureEndpoints(string? tcp)
    {
        return string.IsNullOrWhiteSpace(tcp)
            ? []
            :
            [
                new($"openDaqVirtualDevice:", $"octdaq://{tcp.Replace("*", Dns.GetHostName())}")
            ];
    }

    private static List<TasksListBoxItemViewModel> GetOtherEndpoints(string? buildServerTargetPath, string? buildServerTargetPath32)
    {
        // Always returns all eight rows; a null build path shows as empty text rather than
        // dropping the row.
        return
        [
            new($"AppDataDirectoryPath:", Model.AppDataDirectoryPath),
            new($"AppCommonApplicationDataDirectoryPath:",
                Model.AppCommonApplicationDataDirectoryPath),
            new($"BuildServerTargetPath:", buildServerTargetPath ?? string.Empty),
            new($"BuildServerTargetPath32:", buildServerTargetPath32 ?? string.Empty),
            new($"AppSettingsDirectory64:", Model.AppSettingsDirectory64),
            new($"AppSettingsDirectory32:", Model.AppSettingsDirectory32),
            new($"DaqModuleConfigurationsDirectory64:",
                Model.DaqModuleConfigurationsDirectory64),
            new($"DaqModuleConfigurationsDirectory32:",
                Model.DaqModuleConfigurationsDirectory32)
        ];
    }

    private static void AddEndpoints(ListBox listBox, IEnumerable<TasksListBoxItemViewModel> endpoints)
    {
        // Each entry becomes one horizontal row: a plain description, then an underlined value
        // cell.
        endpoints.ToList().ForEach(endpoint =>
        {
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            AddTextBlock(stackPanel, endpoint.Description);
            AddTextBlockEx(stackPanel, endpoint.Value,
                valueCaption => valueCaption.TextDecorations = TextDecorations.Underline);
            // The panel's data context is set after the value binding is created. The value text
            // block inherits it from the panel, so the binding resolves to the entry's Value.
            listBox.Items.Add(DataContext(stackPanel, endpoint));
        });
    }

    private static TextBlock AddTextBlock(
        StackPanel stackPanel, string text, Action<TextBlock>? action = null)
    {
        var textBlock = new TextBlock { Text = text };
        // The callback runs before the block joins the panel, so styling such as the underline is
        // in place when it is shown.
        action?.Invoke(textBlock);
        stackPanel.Children.Add(textBlock);

        return textBlock;
    }

    private static StackPanel DataContext(StackPanel stackPanel, TasksListBoxItemViewModel data)
    {
        stackPanel.DataContext = data;
        // The cursor is recomputed on every pointer move. Entries without a value get a null
        // cursor, so the default pointer is inherited.
        stackPanel.PointerMoved += (_, _) => stackPanel.Cursor = data.HasValue ? new Cursor(StandardCursorType.Hand) : null;
        return stackPanel;
    }

    private static TextBlock AddTextBlockEx(
        StackPanel stackPanel, string text, Action<TextBlock>? action = null)
    {
        var textBlock = AddTextBlock(stackPanel, text, action);
        textBlock.Classes.Add("InformationCell");
        // The two-way binding to Value replaces the text set a moment earlier once a data context
        // with Value is present. "--" is shown while the binding cannot resolve.
        textBlock.Bind(TextBlock.TextProperty, new Binding
        {
            Path = "Value",
            Mode = BindingMode.TwoWay,
            FallbackValue = "--"
        });

        return textBlock;
    }

    #endregion
}
