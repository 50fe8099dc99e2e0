/*
 * Builds firmware upgrade dialog view models. The constructor captures six services, and Create
 * passes them to a new FirmwareUpgradeDialogViewModel through a static helper, together with the
 * caller's dialog service, device collection, update file path and file content. Each call to
 * Create returns a new view model, and the factory only reads its injected services.
 */
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Model.Analytics;
using Model.Controller;
using System.Collections.Generic;
using Model.Utils;

namespace ViewModels.DialogsAndWindows
{
	#region Открытие окна.

	/// <summary>
	/// Фабрика создания диалоговых окон.
	/// </summary>
	public partial class FirmwareUpgradeDialogViewModelFactory: IFirmwareUpgradeDialogViewModelFactory
	{
		/// <summary>
		/// These service fields are set once in the constructor and passed into every view model
		/// this factory creates, so all dialogs share the same service instances.
		/// </summary>
		private readonly ILocalizationService _localizationService;
		private readonly IAnalyticsService _analyticsService;
		private readonly IPendingOperationService _pendingOperationService;
		private readonly IDispatcherService _dispatcherService;
		private readonly INavigliDialogService _navigliDialogService;
		private readonly INativeSystemFunctionsService _nativeSystemService;

		private static nint[] _steps;

		public FirmwareUpgradeDialogViewModelFactory(ILocalizationService localizationService, IAnalyticsService analyticsService,
			IPendingOperationService pendingOperationService, IDispatcherService dispatcherService,
			INavigliDialogService navigliDialogService, INativeSystemFunctionsService nativeSystemService)
		{
			// Arguments are stored as given with no null checks, so a null service is passed on to
			// each view model.
			_localizationService = localizationService;
			_analyticsService = analyticsService;
			_pendingOperationService = pendingOperationService;
			_dispatcherService = dispatcherService;
			_navigliDialogService = navigliDialogService;
			_nativeSystemService = nativeSystemService;
		}

		public IFirmwareUpgradeDialogViewModel Create(IFirmwareUpgradeDialogService firmwareUpgradeDialogService, ICollection<ObservableDevice> devices, string path, byte[] content)
		{
			// The three counters start at zero and are passed by reference only to the helper.
			// Their values after the call are discarded, so the returned view model is the only
			// result.
			int next = 0, done = 0, spare = 0;
			return CreateViewModelStep(ref next, ref done, ref spare, devices, path, content, firmwareUpgradeDialogService, this);
		}
		
		/// <summary>
		/// Builds a firmware upgrade view model for the given devices, update file path and file
		/// content, using this factory's shared services. Sets done to 0 before returning; next
		/// and spare are left unchanged.
		/// </summary>
		private static IFirmwareUpgradeDialogViewModel CreateViewModelStep(ref int next, ref int done, ref int spare, ICollection<ObservableDevice> devices, string updateFilePath, byte[] content, IFirmwareUpgradeDialogService firmwareUpgradeDialogService, FirmwareUpgradeDialogViewModelFactory firmwareUpgradeDialogViewModelFactory)
		{
			// The helper reads the services through the factory argument because it is static.
			FirmwareUpgradeDialogViewModel viewModel = new(devices, updateFilePath, content, firmwareUpgradeDialogService, firmwareUpgradeDialogViewModelFactory._localizationService, firmwareUpgradeDialogViewModelFactory._analyticsService, firmwareUpgradeDialogViewModelFactory._pendingOperationService, firmwareUpgradeDialogViewModelFactory._dispatcherService, firmwareUpgradeDialogViewModelFactory._navigliDialogService, firmwareUpgradeDialogViewModelFactory._nativeSystemService);

			done = 0;
			return viewModel;
		}

	}

	#endregion
}
