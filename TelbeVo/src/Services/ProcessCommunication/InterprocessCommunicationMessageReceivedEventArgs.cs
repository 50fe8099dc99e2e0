/*
 * Carries the text of one received interprocess message to event handlers, stored once at
 * construction and exposed read-only through Message.
 */
using System;

namespace TelbeVo.Services.ProcessCommunication
{
	/// <summary>
	/// Arguments for the <see cref="InterprocessCommunicationMessageReceivedEventHandler"/> event.
	/// </summary>
		[CLSCompliant(true)]
    public class InterprocessCommunicationMessageReceivedEventArgs : EventArgs
    {
        private readonly string _message;

        /// <summary>
        /// A null message is not rejected and comes back as is.
        /// </summary>
        public InterprocessCommunicationMessageReceivedEventArgs(string message)
        {
            _message = message;
        }
    
        public string Message => this._message;
    }
}
