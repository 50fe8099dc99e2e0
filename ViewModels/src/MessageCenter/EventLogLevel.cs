namespace ViewModels.MessageCenter;

// List ordered by levels:
// https://learn.microsoft.com/en-us/dotnet/api/microsoft.extensions.logging.loglevel?view=dotnet-plat-ext-6.0#remarks
public enum EventLogLevel
{
   // when something unwanted or unexpected happens, user should investigate
   Error,

   // used in limited cases, User should know what's happening
   Warning,

   // just general app messages
   Info,

   // Debug level: for detailed logging in case somebody drops us logs, we can show him what's wrong
   Debug,

   /// <summary>
   /// Order follows the level's severity, Error first, so comparisons and sorting by enum value
   /// depend on it. Keep new values in order.
   /// </summary>
   Trace
}
