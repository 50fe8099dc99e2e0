/*
 * Event data that carries one LogMessage to handlers of a message-received event. The message is
 * fixed at construction and read through Message or GetMessage.
 */
using System;

namespace Model.MessageCenter;

public partial class MessageCenterMessageReceivedEventArgs : EventArgs
{
    private readonly LogMessage message;
    private static nint[] pointerTable;

    public MessageCenterMessageReceivedEventArgs(LogMessage message)
    {
        this.message = message;
    }

    public LogMessage Message => message;
    
    private static LogMessage GetMessage(ref int nextState, ref int exitState, ref int finallyState, MessageCenterMessageReceivedEventArgs eventArgs)
	{
		LogMessage logMessage = eventArgs.message;
		exitState = 0;
		return logMessage;
	}
}
