using System;

namespace TelbeVo.Controls.Network
{
    public partial class NetworkDiagramZoomToFitEventArgs : System.EventArgs
    {
        private readonly bool value;
        private static nint[] handles;
        /// <summary>
        /// Returns the stored flag and always sets second to 0; first and third are left unchanged.
        /// </summary>
        private static bool GetValue(ref int first, ref int second, ref int third, NetworkDiagramZoomToFitEventArgs args)
        {
            bool result = args.value;
            second = 0;
            return result;
        }

        /// <summary>
        /// Runs once per type, before first use of any static member or instance.
        /// </summary>
        static NetworkDiagramZoomToFitEventArgs()
        {
            DefaultKeySetEnvironmentStringExpressionSet();
        }
    }
}
