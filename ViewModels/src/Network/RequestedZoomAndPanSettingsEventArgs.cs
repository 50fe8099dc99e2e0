/*
 * Carries a requested zoom-and-pan setting in an event; the settings are fixed at construction and
 * exposed read-only.
 */
using System;

namespace ViewModels.Network
{
    public class RequestedZoomAndPanSettingsEventArgs : EventArgs
    {
        private readonly ZoomAndPanSettings _settings;

        public RequestedZoomAndPanSettingsEventArgs(ZoomAndPanSettings settings)
        {
            _settings = settings;
        }

        public ZoomAndPanSettings Settings
        {
            get { return _settings; }
        }
    }
}
