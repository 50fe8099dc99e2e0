/*
 * Keeps two flags, whether the message center is open and whether it floats in its own window, and
 * raises StateChanged with both after each open, close or detach/attach change. Window work is
 * passed to the injected window service. AttachWindow and DetachWindow alone raise no event;
 * DetachOrAttach raises it for them.
 */
using System;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services
{
    /// <summary>
    /// Service implementation for managing the display state of the message center
    /// </summary>
    public class MessageCenterDisplayService : IMessageCenterDisplayService
    {
        // Event sebagai backing field langsung
        public event EventHandler<MessageCenterStateChangedEventArgs>? StateChanged;

        private readonly IMessageCenterWindowService _messageCenterWindowService;
        private bool _isFloating = false;
        private bool _isOpen = false;

        public MessageCenterDisplayService(IMessageCenterWindowService messageCenterWindowService)
        {
            _messageCenterWindowService = messageCenterWindowService;
        }

        public bool IsOpen => _isOpen;

        public bool IsFloating => _isFloating;

        public void OpenMessageCenter()
        {
            // A repeated open returns early, so subscribers are told only of real transitions.
            if (_isOpen)
                return;

            _isOpen = true;
            TriggerStateChanged();
        }

        public void CloseMessageCenter()
        {
            if (!_isOpen)
                return;

            _isOpen = false;
            // The window service is asked to close its window whether or not the center is
            // floating; _isFloating is left unchanged.
            _messageCenterWindowService.CloseWindow();
            TriggerStateChanged();
        }

        public void ToggleMessageCenter()
        {
            if (_isOpen)
                CloseMessageCenter();
            else
                OpenMessageCenter();
        }

        public void DetachOrAttach()
        {
            if (_isFloating)
            {
                AttachWindow();
                // Reattaching also forces the center open. For example, floating and closed
                // becomes attached and open, with one event.
                _isOpen = true;
            }
            else
            {
                DetachWindow();
            }

            TriggerStateChanged();
        }

        public void AttachWindow()
        {
            if (!_isFloating)
                return;

            _isFloating = false;
            _messageCenterWindowService.CloseAndReturnToMainWindow();
        }

        public void DetachWindow()
        {
            if (_isFloating)
                return;

            _isFloating = true;
            _messageCenterWindowService.OpenWindow();
        }

        // Method helper minimal untuk trigger event
        private void TriggerStateChanged()
        {
            // The args take a copy of both flags as they stand when the event is raised.
            StateChanged?.Invoke(this, new MessageCenterStateChangedEventArgs(_isOpen, _isFloating));
        }
    }
}
