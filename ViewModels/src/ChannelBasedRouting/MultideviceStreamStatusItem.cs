/*
 * Represents the status row of a grouped stream, and it owns an optional presentation-time control
 * view model. The constructor casts the parent's first stream to ObservableOutputStream. Only when
 * that cast succeeds does it ask the factory for a control tied to
 * ApplicationPlace.ChannelBasedRoutingTabTalkers; otherwise PresentationTimeFlyoutVM stays null.
 * The static helpers report their outcome through nextBlock, and the constructor and Dispose
 * branch on those numbers to choose the follow-up helper. Dispose releases the control when there
 * is one and suppresses finalization on both paths. The drag-over, invalid-drop and hover flags
 * are toolkit observable properties, while the status-active flag is a plain field.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;

namespace ViewModels.ChannelBasedRouting
{
    public partial class MultideviceStreamStatusItem : ObservableObject, IStaticRoutingItem, IDisposable
    {
        private readonly MultideviceCollapsableStream _parentCollapsableStream;

        /// <summary>
        /// Stays null when the parent's first stream is not an ObservableOutputStream, and Dispose
        /// checks for that case.
        /// </summary>
        private PresentationTimeControlViewModel _presentationTimeFlyoutVM;

        [ObservableProperty] private bool _isDragOver;
        [ObservableProperty] private bool _isDropInvalid;

        /// <summary>
        /// Not an [ObservableProperty] field, so the toolkit generates no public property for it.
        /// GetIsStatusActive and SetIsStatusActive are its accessors.
        /// </summary>
        private bool _isStatusActive;

        [ObservableProperty] private bool _isConnectedToHovered;

        /// <summary>
        /// The status row of a talker stream holds its presentation-time control.
        /// </summary>
        public MultideviceStreamStatusItem(MultideviceCollapsableStream parentStream, IPresentationTimeControlViewModelFactory factory)
        {
            _parentCollapsableStream = parentStream;
            int nextBlock = 0, exitCode = 0, reserved = 0;
            // Starts as a null placeholder. ResolveOutputStream fills it through its ref parameter
            // before CreatePresentationTimeFlyout reads it.
            ObservableOutputStream outputStream = null!;
            ResolveOutputStream(ref nextBlock, ref exitCode, ref reserved, ref outputStream, this, parentStream, factory);
            // ResolveOutputStream sets nextBlock to 2 when the cast succeeded and to 3 otherwise.
            // Any stream type other than ObservableOutputStream therefore leaves the control
            // unset.
            if (nextBlock == 2)
            {
                CreatePresentationTimeFlyout(ref nextBlock, ref exitCode, ref reserved, ref outputStream, this, parentStream, factory);
            }
        }

        public PresentationTimeControlViewModel PresentationTimeFlyoutVM => _presentationTimeFlyoutVM;

        public void Dispose()
        {
            int nextBlock = 0, exitCode = 0, reserved = 0;
            DisposePresentationTimeFlyout(ref nextBlock, ref exitCode, ref reserved, this);
            // DisposePresentationTimeFlyout sets nextBlock to 9 only when there is no control. On
            // the other path it has already called GC.SuppressFinalize and leaves nextBlock at 0.
            // Either way, finalization is suppressed exactly once.
            if (nextBlock == 9)
            {
                SuppressFinalization(ref nextBlock, ref exitCode, ref reserved, this);
            }
        }

        private static PresentationTimeControlViewModel GetPresentationTimeFlyoutVM(ref int nextBlock,
                ref int exitCode, ref int reserved, MultideviceStreamStatusItem item)
        {
            PresentationTimeControlViewModel flyoutVM = item._presentationTimeFlyoutVM;
            exitCode = 0;
            return flyoutVM;
        }

        private static void CreatePresentationTimeFlyout(ref int nextBlock, ref int exitCode,
                ref int reserved, ref ObservableOutputStream outputStream, MultideviceStreamStatusItem item,
                MultideviceCollapsableStream parentStream, IPresentationTimeControlViewModelFactory factory)
        {
            // Only the parent's first stream goes to the factory; the other devices' streams are
            // not passed.
            item._presentationTimeFlyoutVM = factory.CreateForStream(outputStream, ApplicationPlace.ChannelBasedRoutingTabTalkers);

            exitCode = 4;
        }

        private static void ResolveOutputStream(ref int nextBlock, ref int exitCode,
                ref int reserved, ref ObservableOutputStream outputStream, MultideviceStreamStatusItem item,
                MultideviceCollapsableStream parentStream, IPresentationTimeControlViewModelFactory factory)
        {
            // The as cast yields null instead of throwing when element 0 has another type. Streams
            // still needs an element at index 0 for this read.
            ObservableOutputStream firstStream = item._parentCollapsableStream.Streams[0] as ObservableOutputStream;
            outputStream = firstStream;

            int isMissing = outputStream != null ? 0 : 1;

            // A found stream maps to 2 and a missing one to 3, and the constructor acts only on 2.
            int next = isMissing == 0 ? 2 : 3;
            nextBlock = next;
        }

        private static bool GetIsDropInvalid(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item)
        {
            bool isDropInvalid = item._isDropInvalid;
            exitCode = 0;
            return isDropInvalid;
        }

        private static void BoolPropertyHook1(ref int nextBlock,
                ref int exitCode, ref int reserved, MultideviceStreamStatusItem item,
                bool value)
        {
            exitCode = 0;
        }

        private static bool GetIsStatusActive(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item)
        {
            bool isStatusActive = item._isStatusActive;
            exitCode = 0;
            return isStatusActive;
        }

        private static void BoolPropertyHook2(ref int nextBlock, ref int exitCode, ref int reserved,
                MultideviceStreamStatusItem item, bool value)
        {
            exitCode = 0;
        }

        private static void SetIsDropInvalid(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item, bool value)
        {
            item.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsDropInvalid);
            item._isDropInvalid = value;
            item.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsDropInvalid);

            exitCode = 0;
        }

        private static void SetIsStatusActive(ref int nextBlock, ref int exitCode, ref int reserved,
                MultideviceStreamStatusItem item, bool value)
        {
            // Stored without OnPropertyChanging or OnPropertyChanged, so bindings are not told of
            // the change.
            item._isStatusActive = value;

            exitCode = 0;
        }

        private static void CompareIsDragOver(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item, bool value)
        {
            int isEqual = Equals(item._isDragOver, value) ? 1 : 0;

            // A different flag gives 12 and the same flag gives 13.
            int next = isEqual == 0 ? 12 : 13;
            nextBlock = next;
        }

        private static void SkipPresentationTimeFlyout(ref int nextBlock, ref int exitCode,
                ref int reserved, ref ObservableOutputStream outputStream, MultideviceStreamStatusItem item,
                MultideviceCollapsableStream parentStream, IPresentationTimeControlViewModelFactory factory)
        {
            exitCode = 4;
        }

        private static bool GetIsDragOver(ref int nextBlock,
                ref int exitCode, ref int reserved, MultideviceStreamStatusItem item)
        {
            bool isDragOver = item._isDragOver;
            exitCode = 0;
            return isDragOver;
        }

        private static void DisposePresentationTimeFlyout(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item)
        {
            // Reads through the public property, which returns the same backing field.
            PresentationTimeControlViewModel service = item.PresentationTimeFlyoutVM;

            if (service is null)
            {
                nextBlock = 9;
                return;
            }

            service.Dispose();
            // Suppressing here on the non-null path, with nextBlock still at the 0 that Dispose
            // passed in, is what makes Dispose skip its second suppression.
            GC.SuppressFinalize(item);

            exitCode = 0;
        }

        private static void SuppressFinalization(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item)
        {
            GC.SuppressFinalize(item);

            exitCode = 0;
        }

        private static MultideviceCollapsableStream GetParentCollapsableStream(ref int nextBlock,
                ref int exitCode, ref int reserved, MultideviceStreamStatusItem item)
        {
            MultideviceCollapsableStream parentStream = item._parentCollapsableStream;
            exitCode = 0;
            return parentStream;
        }

        private static void SetIsDragOver(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item, bool value)
        {
            // Nothing compares the old and new values first, so writing the same value again still
            // raises both notifications.
            item.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsDragOver);
            item._isDragOver = value;
            item.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsDragOver);

            exitCode = 0;
        }

        private static void CompareIsDropInvalid(ref int nextBlock, ref int exitCode,
                ref int reserved, MultideviceStreamStatusItem item, bool value)
        {
            int isEqual = Equals(item._isDropInvalid, value) ? 1 : 0;

            // A different flag gives 16 and the same flag gives 17.
            int next = isEqual == 0 ? 16 : 17;
            nextBlock = next;
        }
    }
}
