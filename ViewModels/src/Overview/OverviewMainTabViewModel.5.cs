/*
 * Part of the overview tab's view model: the constructor stores injected configuration view models
 * and services and builds the VPN view model from the main configuration. A relay command renames
 * input or output streams, reporting analytics first and showing a dialog when the entity is
 * locked. Two properties raise change notifications only when their value actually changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using NLog;
using System.Collections.Immutable;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;

namespace ViewModels.Overview;

public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
{
    #region PrivateVariables
    #region Injected
    private readonly ICommands _commands;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly IAnalyticsService _analyticsService;
    #endregion Injected
    #endregion PrivateVariables

    #region Ctors

    public OverviewMainTabViewModel(
        IConfigurationManagerViewModel mainViewModel,
        IFrameReaderAndWriterViewModel subViewModel,
        INtpViewModel mainNtpContent,
        IClockSourceSelectionViewModel clockSourceSelectionViewModel,
        IDevicesConfigViewModel atdecc,
        IConnectConfigViewModel connect,
        IRedundancyConfigViewModel redundancy,
        IQavConfigViewModel qav,
        IQosConfigViewModel qos,
        IUpdateCardViewModel updateViewModel,
        IEavesdropperViewModel eavesdropper,
        IKeyExchangeConfigViewModel keyExchangeViewModel,
        ICommands commands,
        INavigliDialogService navigliDialogService,
        IAnalyticsService analyticsService)
    {
        // Subscribed before any field is assigned, so the handler also receives notifications
        // raised later by the property setters.
        PropertyChanged += OnPropertyChanged;
        // The devices container must already exist here, from its field initializer, because it is
        // registered in Disposables before any injected value is stored.
        Disposables.Add(_viewDevicesContainer);

        _commands = commands;

        _mainConfig = mainViewModel;
        
        _subViewModel = subViewModel;
        _mainNtpContent = mainNtpContent;
        _clockSourceSelectionViewModel = clockSourceSelectionViewModel;
        _atdecc = atdecc;
        _connect = connect;
        _redundancy = redundancy;
        _qav = qav;
        _qos = qos;
        _updateViewModel = updateViewModel;
        _tsnctrlInfoViewModel = eavesdropper;
        // Created rather than injected, so it depends on the main configuration view model having
        // been stored first.
        _vpnViewModel = new VpnViewModel(_mainConfig);
        _keyExchangeViewModel = keyExchangeViewModel;

        _navigliDialogService = navigliDialogService;
        _analyticsService = analyticsService;
    }
    #endregion Ctors

    #region Commands

    /// <summary>
    /// Because the method returns a Task, the toolkit generates an asynchronous
    /// NameChangedManualCommand for it.
    /// </summary>
    [RelayCommand]
    private Task NameChangedManual(object args)
    {
        // The local function is returned as the command's task, so errors surface through that
        // task.
        async Task TryCatchHandler()
        {
            // Arguments of any other type make the command complete without doing anything.
            if (args is not NameChangedCommandArgs nameChangedArgs)
            {
                return;
            }

            try
        {
            // Only stream data contexts are renamed; any other context is ignored silently.
            if (nameChangedArgs.DataContext is ViewStream stream)
            {
                if (stream is ViewInputStream)
                {
                    // Analytics are reported before the rename, so a rename that fails is still
                    // counted.
                    _analyticsService.ReportInputStreamNameChanged(1, ApplicationPlaceAnalytics.ProductionTab);
                }
                else
                {
                    _analyticsService.ReportOutputStreamNameChanged(1, ApplicationPlaceAnalytics.ProductionTab);
                }

                // A null new name is passed on as an empty string.
                await stream.ChangeName(nameChangedArgs.NewName ?? string.Empty);
            }
        }
        catch (EntityLockedException)
        {
            // A locked entity is reported to the user instead of failing the command; any other
            // exception still propagates.
            await _navigliDialogService.ShowDialog(builder => builder.UseEntityLockedDialogTemplate().Build());
        }
        }
        return TryCatchHandler();
    }
    #endregion Commands

    #region Properties

    private bool _hasMilanDevicesInOtherSystems;
    public bool HasMilanDevicesInOtherSystems
    {
        get => _hasMilanDevicesInOtherSystems;
        set
        {
            // Assigning the current value again, for example true when it is already true, raises
            // no notification.
            if (_hasMilanDevicesInOtherSystems != value)
            {
                _hasMilanDevicesInOtherSystems = value;
                OnPropertyChanged(nameof(HasMilanDevicesInOtherSystems));
            }
        }
    }

    private int _nonMilanDevicesCount;
    public int NonMilanDevicesCount
    {
        get => _nonMilanDevicesCount;
        set
        {
            if (_nonMilanDevicesCount != value)
            {
                _nonMilanDevicesCount = value;
                OnPropertyChanged(nameof(NonMilanDevicesCount));
            }
        }
    }

    #endregion
}
