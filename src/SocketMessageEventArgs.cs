/*
 * Carries one parsed IMessage to subscribers of SocketClient's Message event.
 */
using System;

namespace Saga
{
    public class SocketMessageEventArgs : EventArgs
    {
        public SocketMessageEventArgs(IMessage _message)
        {
            Message = _message;
        }

        public IMessage Message { get; private set; }
    }
}
