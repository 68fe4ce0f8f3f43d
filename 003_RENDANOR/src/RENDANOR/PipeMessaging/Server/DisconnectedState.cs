/*
 * A state object for a server without a connection. Only WaitForConnection is allowed, and it just
 * switches the server to a new WaitForConnectionState. Close, reads and writes throw
 * NotImplementedException.
 */
using System;

namespace RENDANOR.PipeMessaging.Server
{
    class DisconnectedState : IServerConnectionState
    {
        /// <summary>
        /// The server argument is not kept.
        /// </summary>
        public DisconnectedState(PipeMessagingServer Server)
        {

        }

        public bool CanWaitForConnection()
        {
            return true;
        }

        public bool CanClose()
        {
            return false;
        }

        public void WaitForConnection(PipeMessagingServer Server)
        {
            // No pipe call happens here; only the server's state object is replaced.
            Server.ConnectionState = new WaitForConnectionState(Server);
        }

        /// <summary>
        /// Answers false without asking the pipe.
        /// </summary>
        public bool ClientIsConnected()
        {
            return false;
        }

        public void Close(PipeMessagingServer Server)
        {
            throw new NotImplementedException("The server is already disconnected.");
        }

        public ConnectionState GetConnectionState()
        {
            return ConnectionState.Disconnected;
        }

        public void WriteMessage(PipeMessagingServer Server, PipeMessage Message)
        {
            throw new NotImplementedException("Can not communicate in disconnected state.");
        }

        public PipeMessage ReadMessage(PipeMessagingServer Server)
        {
            throw new NotImplementedException("Can not communicate in disconnected state.");
        }
    }
}
