/*
 * A state object for a connected server. It allows Close but not another wait. Close shuts the
 * pipe and replaces the server's state with a new DisconnectedState. Reads and writes pass
 * straight to the basic pipe server.
 */
using System;

namespace RENDANOR.PipeMessaging.Server
{
    class ConnectedState : IServerConnectionState
    {

        PipeMessagingServer Server;

        public ConnectedState(PipeMessagingServer Server)
        {
            this.Server = Server;
        }


        public bool CanWaitForConnection()
        {
            return false;
        }

        public bool CanClose()
        {
            return true;
        }

        public void WaitForConnection(PipeMessagingServer Server)
        {
            throw new NotImplementedException("Server is already connected.");
        }

        public void Close(PipeMessagingServer Server)
        {
            // The pipe is closed before the state switches, so later calls go to the disconnected
            // state's throwing methods.
            Server.basicPipeMessagingServer.Close();
            Server.ConnectionState = new DisconnectedState(Server);
        }


        public ConnectionState GetConnectionState()
        {
            return ConnectionState.Connected;
        }

        public bool ClientIsConnected()
        {
            // Uses the server captured at construction, while the other methods use the server
            // passed in.
            return this.Server.basicPipeMessagingServer.IsConnected();
        }

        public void WriteMessage(PipeMessagingServer Server, PipeMessage Message)
        {
            Server.basicPipeMessagingServer.WriteMessage(Message);
        }

        public PipeMessage ReadMessage(PipeMessagingServer Server)
        {
            return Server.basicPipeMessagingServer.ReadMessage();
        }
    }
}
