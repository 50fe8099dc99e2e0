/*
 * Passes text messages between local processes over one named pipe. SendMessage connects as a
 * client and writes one message, while StartMessageListener runs a background loop that accepts
 * one sender at a time, reads until it disconnects, and raises MessageReceived.
 * StopMessageListener cancels the token source that loop checks.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace TelbeVo.Services.ProcessCommunication
{
    public class InterprocessCommunicationService : IInterprocessCommunicationService
    {

        private static readonly string _pipeName = "MilanManagerPipe";
        private static readonly string _localMachinePipeServerSpecifier = ".";

        public event EventHandler<InterprocessCommunicationMessageReceivedEventArgs> MessageReceived;

        private CancellationTokenSource _cts;

        public async Task SendMessage(string message)
        {
            using var client = new NamedPipeClientStream(_localMachinePipeServerSpecifier, _pipeName, PipeDirection.Out);
            // Waits with no timeout until a listener has a server instance open.
            await client.ConnectAsync();
            using var writer = new StreamWriter(client) { AutoFlush = true };
            // Disposing the client when the method returns closes the pipe, which lets the
            // listener's read finish.
            await writer.WriteAsync(message); // Send message to the listener.
        }

        public void StartMessageListener()
        {
            _cts = new CancellationTokenSource();
            Task.Run(ListenForRequests, _cts.Token);
        }

        private async Task ListenForRequests()
        {
            // Loops until the token is cancelled; a null source also ends the loop.
            while (!_cts?.IsCancellationRequested == true)
            {
                // A new server instance serves each message and is disposed at the end of the
                // iteration.
                using var pipeServer = new NamedPipeServerStream(_pipeName, PipeDirection.In);
                await pipeServer.WaitForConnectionAsync(_cts.Token);
                using StreamReader reader = new StreamReader(pipeServer);
                // Completes only once the sender closes its end of the pipe.
                string message = await reader.ReadToEndAsync();
                MessageReceived?.Invoke(this, new InterprocessCommunicationMessageReceivedEventArgs(message));
            }
        }

        public void StopMessageListener()
        {
            if(_cts != null)
            {           
                _cts.Cancel();
                _cts.Dispose();
                _cts = null;
            }
        }
    }
}
