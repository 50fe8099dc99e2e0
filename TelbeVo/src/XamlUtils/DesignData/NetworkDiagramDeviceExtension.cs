/*
 * Base for XAML markup extensions that produce design-time network diagram devices. A fixed set of
 * State flags is copied onto each device: ApplyBaseStateTo sets the shared flags and, for
 * interconnected devices only, an error message. The ApplyStateTo overloads wrap a talker-listener
 * or a switch in its design subclass, apply the base state to that wrapper and then set the PTP
 * grand-leader flag.
 */
using Avalonia.Markup.Xaml;
using TelbeVo.ViewModels.Network.Diagram;
using System;

namespace TelbeVo.XamlUtils.DesignData {
    internal abstract class NetworkDiagramDeviceExtension : MarkupExtension {
        /// <summary>
        /// Each member is a distinct power of two, so several states combine in one value and are
        /// tested with a bitwise AND.
        /// </summary>
        [Flags]
        public enum State {
            None = 0,
            IsHighlighted = 1 << 0,
            IsPtpGrandLeader = 1 << 1,
            IsIdentifying = 1 << 2,
            Interconnected = 1 << 3,
            IsDistinguished = 1 << 4,
        }

        /// <summary>
        /// Readonly and set only here, so every device gets IsPtpGrandLeader and IsDistinguished
        /// and none is highlighted, identifying or interconnected.
        /// </summary>
        private readonly State _state = State.IsPtpGrandLeader | State.IsDistinguished;

        protected T ApplyBaseStateTo<T>(T device) where T : DiagramDevice {
            device.IsHighlighted = (_state & State.IsHighlighted) > 0;
            device.Interconnected = (_state & State.Interconnected) > 0;
            device.IsDistinguished = (_state & State.IsDistinguished) > 0;

            // Only DiagramEntity instances carry IsIdentifying; both branches return early unless
            // the device is interconnected, so only interconnected devices reach the error
            // message.
            if (device as DiagramEntity is DiagramEntity entity) {
                entity.IsIdentifying = (_state & State.IsIdentifying) > 0;
                if (!device.Interconnected) {
                    return device;
                }
            } else {
                if (!device.Interconnected) {
                    return device;
                }
            }

            device.ErrorMessage = $"Interconnection error for {device.Name}";
            return device;
        }

        protected DiagramTalkerListenerDesign ApplyStateTo(DiagramTalkerListener device) {
            var result = new DiagramTalkerListenerDesign(device);
            // The base state goes onto the design wrapper, and the two error counters are then
            // copied over from the original device.
            ApplyBaseStateTo(result);
            result.SetIsPtpGrandLeader((_state & State.IsPtpGrandLeader) > 0);
            result.GlobalErrorCounter = device.GlobalErrorCounter;
            result.InterfaceErrorCounter = device.InterfaceErrorCounter;
            return result;
        }

        protected DiagramSwitchDesign ApplyStateTo(DiagramSwitch device) {
            var result = new DiagramSwitchDesign(device);
            ApplyBaseStateTo(result);
            result.SetIsPtpGrandLeader((_state & State.IsPtpGrandLeader) > 0);
            return result;
        }
    }
}
