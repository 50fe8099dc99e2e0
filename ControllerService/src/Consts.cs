using System.Buffers;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using Sentry;
using System.Collections.Concurrent;


namespace ControllerService
{
	/// <summary>
	/// Shared constants for the controller service. The fields are static readonly rather than
	/// const, so other assemblies read the value at run time instead of compiling it in.
	/// </summary>
	internal static class Consts
	{
		/// <summary>
		/// The primary and secondary defaults are consecutive values, 35372 and 35373.
		/// </summary>
		public static readonly ushort DEFAULT_PRIMARY_PROG_ID = 35372; //0x8A2C;
		public static readonly ushort DEFAULT_SECONDARY_PROG_ID = 35373; //0x8A2D;
		public static readonly uint SUPPORTED_NUMBER_OF_CONTROLLERS = 2;
	}

	internal static class StaticConstants
	{
		/// <summary>
		/// Folder of the service's own files under the user's local application data.
		/// </summary>
		public const string DATA_PATH = "ControllerService";
	}
}
