/*
 * Markup extension that returns a design-time talker-listener device: a PlaceholderDevice named
 * from the Name field, with vendor and type built from that name and unsolicited registration set
 * by DynamicallyAcquiredServices, is wrapped in a DiagramTalkerListener at system index 0 and then
 * passed through the base ApplyStateTo.
 */
using Avalonia.Markup.Xaml;
using TelbeVo.ViewModels.Network.Diagram;
using System;

namespace TelbeVo.XamlUtils.DesignData {
    internal class NetworkDiagramEntityExtension : NetworkDiagramDeviceExtension {
        private readonly string Name = "Talker Listener 0008BF1832F4";
        private readonly int ErrorCounter = 0;
        private readonly bool SynchronizedDevice = true;
        private readonly bool DynamicallyAcquiredServices = true;

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return ApplyStateTo(new DiagramTalkerListener(new PlaceholderDevice() {
                Name = Name,
                Vendor = "Vendor of " + Name,
                Type = "Type of " + Name,
                UnsolicitedRegistrationState = DynamicallyAcquiredServices ? Model.UnsolicitedRegistrationState.Enabled : Model.UnsolicitedRegistrationState.Disabled,
            }, systemIndex: 0, new PlaceholderDeviceSystemService(SynchronizedDevice)) {
                // ErrorCounter is an int cast to ulong; its value 0 gives a zero interface error
                // counter.
                InterfaceErrorCounter = (ulong)ErrorCounter,
            });
        }
    }

}
