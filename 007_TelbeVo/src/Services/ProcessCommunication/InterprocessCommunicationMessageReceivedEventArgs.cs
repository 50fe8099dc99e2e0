using System;

namespace TelbeVo.Services.ProcessCommunication
{
	/// <summary>
	/// Arguments for the <see cref="InterprocessCommunicationMessageReceivedEventHandler"/> event.
	/// </summary>
		[CLSCompliant(true)]
    public class InterprocessCommunicationMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Never assigned here, so Message is always null.
        /// </summary>
        private readonly string _message;
    
    
        public string Message => this._message;
    }
}
