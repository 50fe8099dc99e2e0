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

        public NetworkDiagramZoomToFitEventArgs(bool isFromHotkey)
        {
            value = isFromHotkey;
        }

        /// <summary>
        /// True when the zoom to fit came from the hot key.
        /// </summary>
        public bool IsFromHotkey => value;
    }
}
