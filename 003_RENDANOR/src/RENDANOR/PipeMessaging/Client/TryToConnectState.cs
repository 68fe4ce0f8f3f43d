/*
 * Transitional client state that makes its connection attempt inside its constructor. It creates a
 * new pipe wrapper, waits up to 1000 ms, and sets the owner's ConnectionState to ConnectedState or
 * DisconnectedState before the constructor returns.
 */
using System;

namespace RENDANOR.PipeMessaging.Client
{
    internal class TryToConnectState : IClientConnectionState
    {
        private PipeMessagingClient Client;

        public TryToConnectState ( PipeMessagingClient Client)
        {
            this.Client = Client;

            Client.BasicPipeMessagingClient = new BasicPipeMessagingClient(Client.PipeName);
            if(Client.BasicPipeMessagingClient.TryConnect(1000))
            {
                // The result goes straight into the owner, so after construction the owner holds
                // the new state, not this object.
                Client.ConnectionState = new ConnectedState ( Client );
                return;
            }

            Client.ConnectionState = new DisconnectedState ( Client );
        }

        /// <summary>
        /// All queries report not connected, and every operation throws. While this state is in
        /// place, only a new assignment to ConnectionState moves the client on.
        /// </summary>
        public bool CanDisconnect() => false;

        public bool CanTryToConnect() => false;

        public void Disconnect(PipeMessagingClient Client) => throw new NotImplementedException("Can not disconnect while trying to connect");

        public ConnectionState GetConnectionState() => ConnectionState.TryConnect;

        public bool IsConnected() => false;

        public PipeMessage ReadMessage() => throw new NotImplementedException("Can not communicate while not connected.");

        public bool TryToConnect(PipeMessagingClient Client) => throw new NotImplementedException("Already trying to connect.");

        public void WriteMessage(PipeMessage Message) => throw new NotImplementedException("Can not communicate while not connected.");
    }
}
