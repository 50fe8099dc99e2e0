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
		/// The dialog services are held here and passed on to every view model this factory builds,
		/// so each dialog shares one set of helpers.
		/// </summary>
		private readonly ILocalizationService _localizationService;
		private readonly IAnalyticsService _analyticsService;
		private readonly IPendingOperationService _pendingOperationService;
		private readonly IDispatcherService _dispatcherService;
		private readonly INavigliDialogService _navigliDialogService;
		private readonly INativeSystemFunctionsService _nativeSystemService;

		private static nint[] NotSupportedKeyCollectionSetLeftAltPressed;

		public FirmwareUpgradeDialogViewModelFactory(ILocalizationService localizationService, IAnalyticsService analyticsService,
			IPendingOperationService pendingOperationService, IDispatcherService dispatcherService,
			INavigliDialogService navigliDialogService, INativeSystemFunctionsService nativeSystemService)
		{
			_localizationService = localizationService;
			_analyticsService = analyticsService;
			_pendingOperationService = pendingOperationService;
			_dispatcherService = dispatcherService;
			_navigliDialogService = navigliDialogService;
			_nativeSystemService = nativeSystemService;
		}

		public IFirmwareUpgradeDialogViewModel Create(IFirmwareUpgradeDialogService firmwareUpgradeDialogService, ICollection<ObservableDevice> devices, string path, byte[] content)
		{
			int intKey = 0, keyd = 0, num = 0;
			return countEncodingTable(ref intKey, ref keyd, ref num, devices, path, content, firmwareUpgradeDialogService, this);
		}
		
		/// <summary>
		/// Builds a firmware upgrade view model for the given devices, server address and encrypted
		/// password, using this factory's shared services. Sets keyd to 0 before returning; int_key
		/// and num are left unchanged.
		/// </summary>
		private static IFirmwareUpgradeDialogViewModel countEncodingTable(ref int int_key, ref int keyd, ref int num, ICollection<ObservableDevice> devices, string serverAddress, byte[] obtainedEncryptedPassword, IFirmwareUpgradeDialogService firmwareUpgradeDialogService, FirmwareUpgradeDialogViewModelFactory firmwareUpgradeDialogViewModelFactory)
		{
			FirmwareUpgradeDialogViewModel discreteServiceViewModel = new(devices, serverAddress, obtainedEncryptedPassword, firmwareUpgradeDialogService, firmwareUpgradeDialogViewModelFactory._localizationService, firmwareUpgradeDialogViewModelFactory._analyticsService, firmwareUpgradeDialogViewModelFactory._pendingOperationService, firmwareUpgradeDialogViewModelFactory._dispatcherService, firmwareUpgradeDialogViewModelFactory._navigliDialogService, firmwareUpgradeDialogViewModelFactory._nativeSystemService);

			keyd = 0;
			return discreteServiceViewModel;
		}

	}

	#endregion
}
