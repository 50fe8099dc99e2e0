using System;
using System.Threading.Tasks;

namespace TelbeVo.Services.ProcessCommunication
{
    /// <summary>
    /// Messages between instances of the program on this machine, over a named pipe.
    /// </summary>
    public interface IInterprocessCommunicationService
    {
        event EventHandler<InterprocessCommunicationMessageReceivedEventArgs> MessageReceived;

        Task SendMessage(string message);

        void StartMessageListener();

        void StopMessageListener();
    }
}
