/*
 * Turns a set of IP addresses into the device IP list source and runs a manual battery refresh
 * across the device list. The refresh marks the selected devices as updating and queries every
 * working device at once. Each reading is written back to its own device. A second call made while
 * a refresh is running returns at once. A failure shows a notification, logs a warning and leaves
 * every queried device's battery null.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Sentry;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using Timer = System.Timers.Timer;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel(ITorvimexDialogService torvimexDialogService, ITorvimexTotalLogService logger, INotificationService notificationService,
	IDeviceService deviceService, IPingService pingService, IWebSocketService webSocketService) : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
	// Attributes

	private static readonly NativeSubFunction _detectSubFunction = new NativeSubFunction(Array.Empty<byte>());
	private readonly IDeviceService _deviceService = deviceService;
	private readonly ITorvimexTotalLogService _logger = logger;
	private readonly IPingService _pingService = pingService;
	private readonly ITorvimexDialogService _torvimexDialogService = torvimexDialogService;
	private readonly INotificationService _notificationService = notificationService;
	private readonly Timer _updateBatteryTimer = new Timer(250);
	private readonly IWebSocketService _webSocketService = webSocketService;
	/// <summary>
	/// True from just before the battery queries start until the finally block, so a repeated
	/// manual refresh returns without doing any work.
	/// </summary>
	private bool _isUpdatingBattery = false;

	#region Update logic

	/// <summary>
	/// Used in the Form constructor to initialize the IP manager
	/// </summary>
	/// <param name="ips">Available IPs</param>
	public void UpdateAvailableIPs(IReadOnlyCollection<IPAddress> ips)
	{
		// A null collection is treated as empty, giving an empty list source rather than an
		// exception.
		if (ips is null)
			ips = [];

		var addListViewModel = new AddListViewModel(ips.Select(x => x.ToString()).ToArray(), TorvimexDialogService);
		DeviceProperties.DeviceIpListSource = addListViewModel;
	}

	public async void UpdateBatteryManual()
	{
		if (_isUpdatingBattery == true)
			return;

		SelectedItems.ForEach(x => x.Battery = Globalization.Instance.BatteryUpdating);

		List<ObservableDevice> devices = [.. Devices.Where(x => x.ConnectionState == DevicesConnectionState.Working)];
		_isUpdatingBattery = true;
		// AsOrdered plus ToList keeps the tasks in the same order as devices, which the
		// index-based write-back below relies on.
		var tasks = devices.AsParallel().AsOrdered().Select(x => x.BatteryGetAsync()).ToList();
		List<uint?> batteries = [];
		try
		{
			_updateBatteryTimer.Start();
			// Task.WhenAll returns results in task order; if any query throws, batteries stays
			// empty.
			batteries = [.. (await Task.WhenAll(tasks))];
		}
		catch (Exception ex)
		{
			var result = await NotificationService.Show(Globalization.Instance.UpdateBatteryFailed, string.Format(Globalization.Instance.ExceptionOccuredText, Environment.NewLine, ex.Message));
			_logger.Warning(ex);
		}
		finally
		{
			// Index i pairs each device with its own reading; with three devices and one failed
			// query, all three get null.
			for (int i = 0; i < devices.Count; i++)
				devices[i].Battery = i < batteries.Count ? batteries[i] : null;
			_isUpdatingBattery = false;
			_updateBatteryTimer.Stop();
		}
	}

	#endregion Update logic

	// Events

	public event Action<string>? LatestDownloadedFile;
}
