using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Input;
using GrpcAdapters;
using MilanManager;
using Microsoft.Extensions.DependencyInjection;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.OnlineMode;
using Model.Utils;
using NLog;
using TelbeVo.Services.Dialogs;
using TelbeVo.Utils;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace TelbeVo;

public partial class App : Application
{
    private const string ARG_DEBUG = "--debug";
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Classes of the window's assemblies whose names end so are bound, as themselves and as each
    /// of the project's interfaces that they implement, in the service collection.
    /// </summary>
    private static readonly string[] _registeredSuffixes =
        ["Adapter", "Service", "Manager", "ViewModel", "Router", "Factory", "Container", "Provider", "Messages"];

    /// <summary>The resource keys of the update section's texts, by the name of its constructor's parameter.</summary>
    private static readonly Dictionary<string, string> _updateSectionKeys = new()
    {
        ["buttonDownloadingKey"] = "AppUpdate_Button_Downloading",
        ["buttonInstallKey"] = "AppUpdate_Button_Install",
        ["buttonAvailablekKey"] = "AppUpdate_Button_Available",
        ["dialogUpToDateTitleKey"] = "AppUpdate_UpToDate_Title",
        ["dialogErrorTitleKey"] = "AppUpdate_Error_Title",
        ["dialogUpToDateContentKey"] = "AppUpdate_UpToDate_Content",
        ["dialogCouldntConnectContentKey"] = "AppUpdate_CouldntConnect_Content",
        ["dialogDownloadFailedContentKey"] = "AppUpdate_DownloadFailed_Content",
        ["dialogOkKey"] = "Dialog_Ok",
        ["appNameKey"] = "AppName",
    };

    private RootServiceContainer? _rootServiceContainer;

    public static new App Current => (App)Application.Current!;

    public IServiceProvider Services { get; private set; } = null!;

    public bool IsDebug { get; private set; }

    public MainWindow? MainWindow => (ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow as MainWindow;

    public IEnumerable<Window> AllWindows =>
        (ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Windows ?? Enumerable.Empty<Window>();

    public Uri BaseUri { get; } = new("avares://TelbeVo/");

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            string[] args = desktop.Args ?? [];
            IsDebug = args.Contains(ARG_DEBUG);
            try
            {
                StartAsync(args).GetAwaiter().GetResult();
            }
            catch (Exception exception) when (EulaUtils.IsEulaNotAcceptedException(exception))
            {
                // Nothing starts before the licence is accepted; accepting saves it and restarts the program.
                desktop.MainWindow = new DialogsAndWindows.NavigliDialog
                {
                    DataContext = Startup.StartupDialogHelper.CreateEulaDialogVM(new RelayCommand(() => desktop.Shutdown())),
                };
                base.OnFrameworkInitializationCompleted();
                return;
            }

            desktop.MainWindow = new MainWindow { DataContext = Services.GetRequiredService<MainWindowViewModel>() };
            // The main window opens where it was left (a first start's empty settings leave it as it is).
            Services.GetRequiredService<IWindowPositionService>().ApplyWindowPosition(Services.GetRequiredService<IAppSettingsService>().WindowPositionSettings);
            // The saved colour mode is applied, and the system's colour changes followed.
            Services.GetRequiredService<IAppThemeService>().Init();
            desktop.Exit += (_, _) =>
            {
                // Settings reach the disk only when persisted. Persist reads the window, so it starts
                // on the UI thread; the stop runs off it, since what it waits for may come back to it.
                Services.GetRequiredService<IAppSettingsService>().Persist().GetAwaiter().GetResult();
                Task.Run(Stop).GetAwaiter().GetResult();
            };
        }

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Starts the controller service and its gRPC server, then the window's services, which reach
    /// it through the gRPC adapters.
    /// </summary>
    public async Task StartAsync(string[] args)
    {
        if (!EulaUtils.IsEulaAccepted())
            throw EulaUtils.CreateEulaNotAcceptedException();

        _rootServiceContainer = new RootServiceContainer();
        await _rootServiceContainer.StartServices(args);

        string address = $"http://{RootServiceContainer.DEFAULT_ADDRESS}:{RootServiceContainer.DEFAULT_PORT}";
        Services = BuildServices(address, IsDebug);
        Services.GetRequiredService<GrpcAdaptersManager>().CreateGrpcChannel(address);
        // The program starts online: the adapters point at the controller service and the model services start.
        // Off the UI thread, which waits on this start.
        await Task.Run(() => Services.GetRequiredService<IOnlineModeStateService>().SetOnlineMode()).ConfigureAwait(false);
        _logger.Info("Window services connected to the controller service");
    }

    public void Stop()
    {
        (Services as IDisposable)?.Dispose();
        _rootServiceContainer?.Dispose();
        _rootServiceContainer = null;
    }

    /// <param name="address">The controller service's address, for the adapters that take it.</param>
    /// <param name="isDebug">Whether the program started with --debug, which the app state tells.</param>
    private static IServiceProvider BuildServices(string address, bool isDebug)
    {
        IServiceCollection services = new ServiceCollection();
        services.AddSingleton(LogManager.GetLogger(nameof(TelbeVo)));

        // The dialogs that a generic dialog service shows, each with its view model.
        services.AddSingleton<IGenericDialogService<InterfaceSelectionDialogViewModel>, GenericDialogService<Dialogs.InterfaceSelectionDialog, InterfaceSelectionDialogViewModel>>();
        services.AddSingleton<IGenericDialogService<IAboutDialogViewModel>, GenericDialogService<DialogsAndWindows.AboutDialog, IAboutDialogViewModel>>();
        services.AddSingleton<IGenericDialogService<IUserFeedbackDialogViewModel>, GenericDialogService<DialogsAndWindows.UserFeedbackDialog, IUserFeedbackDialogViewModel>>();
        services.AddSingleton<IGenericDialogService<IMissingRedundantControlDialogViewModel>, GenericDialogService<MissingRedundantControlDialog, IMissingRedundantControlDialogViewModel>>();
        services.AddSingleton<IGenericDialogService<IOrganiseDevicesDialogViewModel>, GenericDialogService<DialogsAndWindows.OrganiseDevicesDialog, IOrganiseDevicesDialogViewModel>>();
        services.AddSingleton<IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?>, GenericDialogService<DialogsAndWindows.AppUpdateDialog, IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?>>();
        services.AddSingleton<IGenericDialogService<IEntityModelPickerDialogViewModel>, GenericDialogService<EntityModelPickerDialog, IEntityModelPickerDialogViewModel>>();
        // Those view models are disposed when their dialog closes, so each dialog gets its own.
        Type[] dialogViewModels = services.Select(descriptor => descriptor.ServiceType)
            .Where(service => service.IsGenericType && service.GetGenericTypeDefinition() is var definition
                && (definition == typeof(IGenericDialogService<>) || definition == typeof(IGenericDialogService<,,>)))
            .Select(service => service.GetGenericArguments()[0]).ToArray();

        Assembly[] assemblies = [typeof(GrpcAdaptersManager).Assembly, typeof(IServicesManager).Assembly, typeof(AppVersionUtils).Assembly, typeof(App).Assembly];
        foreach (Type type in assemblies.SelectMany(a => a.GetTypes()).Where(IsRegistered))
        {
            ServiceLifetime lifetime = dialogViewModels.Any(d => d.IsAssignableFrom(type)) ? ServiceLifetime.Transient : ServiceLifetime.Singleton;
            services.Add(new ServiceDescriptor(type, provider => Create(provider, type, address), lifetime));
            foreach (Type contract in type.GetInterfaces().Where(i => assemblies.Contains(i.Assembly) || i.Assembly == typeof(Communication.Interfaces.IAdaptersManager).Assembly))
                services.Add(new ServiceDescriptor(contract, provider => provider.GetRequiredService(type), lifetime));
        }

        // The adapters manager takes the system id of the window as its last argument.
        services.AddSingleton(provider => ActivatorUtilities.CreateInstance<GrpcAdaptersManager>(provider, string.Empty));
        services.AddSingleton<Communication.Interfaces.IAdaptersManager>(provider => provider.GetRequiredService<GrpcAdaptersManager>());
        // Each service that queues commands gets its own queue.
        services.AddTransient<ICommandQueue, CommandQueue>();
        services.AddSingleton<IServicesManager>(provider => new StartableServicesManager(provider.GetServices<IStartableService>()));
        services.AddSingleton(provider => new MainAppStateService(
            provider.GetRequiredService<IDevicesService>(), provider.GetRequiredService<IOnlineModeStateService>(),
            provider.GetRequiredService<IDispatcherService>(), provider.GetRequiredService<IImportExportService>(),
            provider.GetRequiredService<INavigliDialogService>(), provider.GetRequiredService<IUserGuideService>(),
            provider.GetRequiredService<IAnalyticsService>(), provider.GetRequiredService<IPendingOperationService>()) { IsDebug = isDebug });
        services.AddSingleton<IMainAppStateService>(provider => provider.GetRequiredService<MainAppStateService>());
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Builds a class through its widest constructor. The adapters take the controller service's
    /// address; a view of the devices is made for the filter that its parameter's name tells.
    /// </summary>
    private static object Create(IServiceProvider provider, Type type, string address)
    {
        ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
        object?[] arguments = constructor.GetParameters().Select(parameter => parameter.ParameterType switch
        {
            Type t when t == typeof(string) && type.Assembly == typeof(GrpcAdaptersManager).Assembly => address,
            Type t when t == typeof(string) && parameter.Name == "tabNameKey" => TabNameKeyFor(type),
            Type t when t == typeof(string) && _updateSectionKeys.ContainsKey(parameter.Name!) => _updateSectionKeys[parameter.Name!],
            Type t when t == typeof(IFilteredDevicesService) => provider.GetRequiredService<IFilteredDevicesServicesProvider>()
                .CreateFilteredDevicesService(FilterFor(parameter.Name!)),
            Type t when parameter.HasDefaultValue => provider.GetService(t) ?? parameter.DefaultValue,
            Type t => provider.GetRequiredService(t),
        }).ToArray();
        return constructor.Invoke(arguments);
    }

    /// <summary>The resource key of a main tab's name: MainTabItem_ and the tab's view-model name without MainTabViewModel.</summary>
    private static string TabNameKeyFor(Type tabViewModel) => "MainTabItem_" + tabViewModel.Name.Replace("MainTabViewModel", string.Empty);

    private static DevicesFilter FilterFor(string parameterName) => parameterName switch
    {
        _ when parameterName.StartsWith("all", StringComparison.Ordinal) => DevicesFilter.AllOnlineDevices,
        _ when parameterName.Contains("NonMilan", StringComparison.Ordinal) => DevicesFilter.AllOnlineDevices with { MilanCompliance = AllowedMilanCompliance.NonMilan },
        _ when parameterName.Contains("InOtherSystems", StringComparison.Ordinal) => DevicesFilter.OnlineMilan with { IsInCurrentSystem = false },
        _ when parameterName.StartsWith("online", StringComparison.Ordinal) => DevicesFilter.OnlineMilan,
        _ => DevicesFilter.OnlineForCurrentSystem,
    };

    private static bool IsRegistered(Type type) =>
        type is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false, IsNested: false, IsPublic: true }
        && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IServicesManager).IsAssignableFrom(type)
        && _registeredSuffixes.Any(suffix => type.Name.EndsWith(suffix, StringComparison.Ordinal))
        // A class made for some operating systems only (the native system functions) is bound on those alone.
        && type.GetCustomAttributes<SupportedOSPlatformAttribute>() is var platforms
        && (!platforms.Any() || platforms.Any(platform => OperatingSystem.IsOSPlatform(platform.PlatformName)));
}
