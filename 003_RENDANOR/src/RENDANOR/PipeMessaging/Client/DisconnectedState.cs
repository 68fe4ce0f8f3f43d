/*
 * Disconnected state of PipeMessagingClient. Its only working action is TryToConnect, and read,
 * write and disconnect throw.
 */
namespace RENDANOR.PipeMessaging.Client
{
    internal class DisconnectedState : IClientConnectionState
    {
        private PipeMessagingClient Client;

        public DisconnectedState ( PipeMessagingClient Client)
        {
            this.Client = Client;
        }

        public bool CanDisconnect() => false;

        public bool CanTryToConnect() => true;

        public void Disconnect(PipeMessagingClient Client) => throw new System.NotImplementedException("The client is already disconnected.");

        public ConnectionState GetConnectionState() => ConnectionState.Disconnected;

        public bool IsConnected() => false;

        /// <summary>
        /// Through PipeMessagingClient this exception is caught, so the caller gets null instead.
        /// </summary>
        public PipeMessage ReadMessage() => throw new System.NotImplementedException("Can not communicate in disconnected state.");

        /// <summary>
        /// Builds a fresh BasicPipeMessagingClient for each attempt and waits up to 1000 ms. Only
        /// on success does it move the owner to ConnectedState. On failure the new, unconnected
        /// wrapper stays on the client and the state does not change.
        /// </summary>
        public bool TryToConnect(PipeMessagingClient Client)
        {
            Client.BasicPipeMessagingClient = new BasicPipeMessagingClient(Client.PipeName);
            if(Client.BasicPipeMessagingClient.TryConnect(1000))
            {
                Client.ConnectionState = new ConnectedState ( Client );
                return true;
            }

            return false;
        }

        public void WriteMessage(PipeMessage Message) => throw new System.NotImplementedException("Can not communicate in disconnected state.");
    }
}
