/*
 * Markup extension that returns a design-time switch named by the Name field, with both clock ids
 * set to ClockId.NullId, after the base class applies its fixed state.
 */
using Avalonia.Markup.Xaml;
using TelbeVo.ViewModels.Network.Diagram;
using Model.Controller;
using System;

namespace TelbeVo.XamlUtils.DesignData {
    internal class NetworkDiagramSwitchExtension : NetworkDiagramDeviceExtension {
        private readonly string Name = "Switch 1457";

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return ApplyStateTo(new DiagramSwitch(Name.ToString(), ClockId.NullId, ClockId.NullId));
        }
    }
}
