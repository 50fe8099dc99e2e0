using System;
using System.Threading.Tasks;
using Communication.Interfaces;
using Sentry;

namespace Model.Utils
{
    /// <summary>
    /// Failures are reported rather than rethrown, so callers see only the continuation completing.
    /// </summary>
    public static class SafeAdapterStarter
    {
        /// <summary>
        /// Start the adapter safely without crashing the app.
        /// </summary>
        public static Task StartListeningAndReportException(this IBaseAdapter adapter)
        {
            // We don't await because the UI needs to continue loading while the Arduino connects.
            return adapter.StartListening().ContinueWith(t =>
            {
                // A faulted task's exception is an AggregateException wrapping the adapter's
                // failure; otherwise it is null and ignored.
                ReportException(adapter, t.Exception);
            }, TaskContinuationOptions.None);
        }

        /// <summary>
        /// Report an exception to Sentry with adapter context and breadcrumbs.
        /// </summary>
        public static void ReportException(IBaseAdapter adapter, Exception ex)
        {
            // Null is ignored so callers can pass a task's exception without checking it first.
            if (ex == null) return;

            // Send the crash log to the server
            SentrySdk.CaptureException(ex, scope =>
            {
                // The tag lets adapter crashes be filtered apart from other reports.
                scope.SetTag("area", "Arduino");
                scope.SetExtra("adapter_name", adapter.Name);
                scope.SetExtra("adapter_type", adapter.GetType().Name);
                scope.SetExtra("PCB_version", adapter.ProtocolVersion);
            });
        }
    }
}
