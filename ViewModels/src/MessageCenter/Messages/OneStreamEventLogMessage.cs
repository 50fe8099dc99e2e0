/*
 * Keeps a log entry about one input stream in step with the matching stream on its device. The
 * stream is chosen by matching the entry's stream indexes against the device's input streams.
 * PropertyChanged on that stream and on its redundant partner is routed to StreamPropertyUpdated.
 * A common name for the pair, from StreamInfoService.GetCommonName, is stored and passed to
 * ResolveEventLogMessageLocalization to rebuild Message. Changing the stream unsubscribes the old
 * stream and its partner, stores the new one, subscribes it and its partner, then recomputes the
 * name. As in DefaultEventLogMessage, each step sets next to choose the following step, or sets
 * done to 0 to finish.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using Communication.Interfaces.MessageCenter;
using Model.Controller;
using Model.MessageCenter;
using Model.StreamInfo;
using ViewModels.Services.Interfaces;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ViewModels.MessageCenter.Messages
{
    public partial class OneStreamEventLogMessage : EventLogMessage
    {
        /// <summary>
        /// Common name of the stream pair. ResolveMessageString passes it as the only localization
        /// argument, so it must be stored before the message is rebuilt.
        /// </summary>
        private string _inputStreamName;
        /// <summary>
        /// Backing field that GetInputAudioStream returns and that the assign steps write directly.
        /// </summary>
        private IAvbInputStream _inputAudioStream;
        private static nint[] _stateTable;

        /// <summary>
        /// Computes the common name of the current stream and its redundant partner, passing a null
        /// partner name when there is no partner. Continues at index 20 when a name comes back and
        /// at 21 when it is null.
        /// </summary>
        private static void ResolveStreamNameAfterSwap(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            var text2 = StreamInfoService.GetCommonName(me.InputAudioStream.Name, me.InputAudioStream.GetRedundantStream()?.Name);
            text = text2;
            var num3 = text != null ? 0 : 1;
            var num4 = num3 * 1 + 20;
            next = num4;
        }
        private static void CompleteStep(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            done = 0;
        }
        /// <summary>
        /// Same name computation as ResolveStreamNameAfterSwap, but continues at 9 for a name and
        /// at 10 for null.
        /// </summary>
        private static void ResolveStreamName(ref int next, ref int done, ref int spare, ref string text, OneStreamEventLogMessage me)
        {
            var text2 = StreamInfoService.GetCommonName(me.InputAudioStream.Name, me.InputAudioStream.GetRedundantStream()?.Name);
            text = text2;
            var num3 = text != null ? 0 : 1;
            var num4 = num3 * 1 + 9;
            next = num4;
        }
        private static void CompleteDisposeStep(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me, bool data)
        {
            done = 0;
        }
        private static void SelectInputAudioStream(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            // Takes the first input stream whose index the entry logs, or null if none does. The message
            // is rebuilt right away so it never shows a stale stream.
            me.InputAudioStream = me.Device.InputAudioStreams.FirstOrDefault(stream => me._logMessage.StreamIndexes.Contains(stream.Index));
            me.UpdateMessage();
            // Continues at 6 when Device is null and at 7 otherwise, the same split as
            // CheckDevice.
            var num3 = me.Device == null ? 0 : 1;
            var num4 = num3 * 1 + 6;
            next = num4;
        }
        /// <summary>
        /// Localizes the given item's type with the cached stream name, so the text reflects the
        /// name ApplyStreamName or StoreStreamName stored last.
        /// </summary>
        private static string ResolveMessageString(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me, LogMessage item)
        {
            var resolveEventLogMessageLocalization = me._localizationService.ResolveEventLogMessageLocalization(item.Type, me._inputStreamName);
            done = 0;
            return resolveEventLogMessageLocalization;
        }
        /// <summary>
        /// Refreshes the device details, then continues at 3 when a device is present and at 5 when
        /// it is not.
        /// </summary>
        private static void RefreshDeviceInfo(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            me.UpdateDeviceInfo();
            var num3 = me.Device != null ? 0 : 1;
            var num4 = num3 * 2 + 3;
            next = num4;
        }
        private static void CheckDevice(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            var num3 = me.Device == null ? 0 : 1;
            var num4 = num3 * 1 + 6;
            next = num4;
        }
        /// <summary>
        /// Routes the partner's PropertyChanged to the same handler as the main stream, then
        /// computes the pair name and branches to 20 or 21, as ResolveStreamNameAfterSwap does.
        /// </summary>
        private static void SubscribeRedundantStream(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            newRedundantStream.PropertyChanged += new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(me.StreamPropertyUpdated);
            var text2 = StreamInfoService.GetCommonName(me.InputAudioStream.Name, me.InputAudioStream.GetRedundantStream()?.Name);
            text = text2;
            var num3 = text != null ? 0 : 1;
            var num4 = num3 * 1 + 20;
            next = num4;
        }
        /// <summary>
        /// Must run while InputAudioStream still holds the old stream. It detaches the handler and
        /// keeps the old partner in oldRedundantStream so that partner's handler can be removed,
        /// then continues at 15 when there is a partner and at 16 when there is not.
        /// </summary>
        private static void UnsubscribeInputStream(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            // Removing with a new delegate instance works because delegate equality compares the
            // target and the method.
            me.InputAudioStream.PropertyChanged -= new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(me.StreamPropertyUpdated);
            var redundantStream = me.InputAudioStream.GetRedundantStream();
            oldRedundantStream = redundantStream;
            var num3 = oldRedundantStream != null ? 0 : 1;
            var num4 = num3 * 1 + 15;
            next = num4;
        }
        private static bool MatchesStreamIndex(ref int next, ref int done, ref int spare, IAvbInputStream inputAudioStream, OneStreamEventLogMessage me)
        {
            // Only the first logged index is compared, so an entry with several indexes matches on
            // its first one.
            var num3 = inputAudioStream.Index == me._logMessage.StreamIndexes[0];
            done = 0;
            return num3;
        }
        /// <summary>
        /// Stores the name before calling UpdateMessage so the rebuilt text uses it.
        /// </summary>
        private static void ApplyStreamName(ref int next, ref int done, ref int spare, ref string text, OneStreamEventLogMessage me)
        {
            me._inputStreamName = text;
            me.UpdateMessage();
            done = 0;
        }
        private static void CompleteSetterStep(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            done = 0;
        }
        /// <summary>
        /// Stores the name without rebuilding the message and continues at 22.
        /// </summary>
        private static void StoreStreamName(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            me._inputStreamName = text;
            next = 22;
        }
        /// <summary>
        /// Rebuilds Message from the stored log entry through GetMessageString.
        /// </summary>
        private static void UpdateMessageText(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            me.Message = me.GetMessageString(me._logMessage);
            done = 0;
        }
        private static void ClearInputAudioStream(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            me.InputAudioStream = null;
            done = 0;
        }
        /// <summary>
        /// Runs Dispose(disposing) first, then continues at 25 when disposing is true and at 26
        /// when it is false.
        /// </summary>
        private static void DisposeBase(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me, bool disposing)
        {
            me.Dispose(disposing);
            var num3 = !disposing ? 1 : 0;
            var num4 = num3 * 1 + 25;
            next = num4;
        }
        /// <summary>
        /// Attaches the handler to the stream now in InputAudioStream and records its partner for
        /// the next step. Continues at 18 when there is a partner and at 19 when there is not.
        /// </summary>
        private static void SubscribeInputStream(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            me.InputAudioStream.PropertyChanged += new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(me.StreamPropertyUpdated);
            var redundantStream = me.InputAudioStream.GetRedundantStream();
            newRedundantStream = redundantStream;
            var num3 = newRedundantStream != null ? 0 : 1;
            var num4 = num3 * 1 + 18;
            next = num4;
        }
        /// <summary>
        /// Writes the field directly, then checks through the property: 17 when a stream is
        /// present, and 23 when it is null (1 * 6 + 17).
        /// </summary>
        private static void AssignInputAudioStream(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream streamBeingProcessed)
        {
            me._inputAudioStream = streamBeingProcessed;
            var num3 = me.InputAudioStream != null ? 0 : 1;
            var num4 = num3 * 6 + 17;
            next = num4;
        }
        /// <summary>
        /// Removes the old partner's handler before the field is overwritten, then branches to 17
        /// or 23, as AssignInputAudioStream does.
        /// </summary>
        private static void UnsubscribeRedundantStreamAndAssign(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            oldRedundantStream.PropertyChanged -= new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(me.StreamPropertyUpdated);
            me._inputAudioStream = inputAudioStream;
            var num3 = me.InputAudioStream != null ? 0 : 1;
            var num4 = num3 * 6 + 17;
            next = num4;
        }
        private static IAvbInputStream GetInputAudioStream(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            var inputAudioStream = me._inputAudioStream;
            done = 0;
            return inputAudioStream;
        }
        /// <summary>
        /// Clears the stream through the property rather than the field during disposal.
        /// </summary>
        private static void ReleaseInputAudioStream(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me, bool disposing)
        {
            me.InputAudioStream = null;
            done = 0;
        }
        private static void RefreshMessage(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            me.UpdateMessage();
            done = 0;
        }
        /// <summary>
        /// Continues at 14 when a stream is set and at 16 when it is null (1 * 2 + 14).
        /// </summary>
        private static void CheckInputAudioStream(ref int next, ref int done, ref int spare, ref IAvbStream oldRedundantStream, ref IAvbStream newRedundantStream, ref string text, ref DefaultInterpolatedStringHandler defaultInterpolatedStringHandler, ref object boxedValue, OneStreamEventLogMessage me, IAvbInputStream inputAudioStream)
        {
            var num3 = me.InputAudioStream != null ? 0 : 1;
            var num4 = num3 * 2 + 14;
            next = num4;
        }
        private static void RefreshMessageAfterName(ref int next, ref int done, ref int spare, ref string text, OneStreamEventLogMessage me)
        {
            me.UpdateMessage();
            done = 0;
        }
        /// <summary>
        /// Tests whether the entry logs exactly one stream. A count of 1 leads to 4; any other
        /// count, or a null list, leads to 5, because ?. yields null and null == 1 is false.
        /// </summary>
        private static void CheckSingleStream(ref int next, ref int done, ref int spare, OneStreamEventLogMessage me)
        {
            int num3;
            if (me._logMessage.StreamIndexes?.Count == 1)
            {
                num3 = 0;
            }
            else
            {
                num3 = 1;
            }
            var num4 = num3 * 1 + 4;
            next = num4;
        }

    }
}
