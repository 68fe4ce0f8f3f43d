/*
 * Connected state of PipeMessagingClient. Reads and writes go to the owner's current
 * BasicPipeMessagingClient, and disconnecting closes that pipe and installs a DisconnectedState.
 */
namespace RENDANOR.PipeMessaging.Client
{
    internal class ConnectedState : IClientConnectionState
    {
        private PipeMessagingClient Client;

        public ConnectedState(PipeMessagingClient Client)
        {
            this.Client = Client;
        }

        public bool CanDisconnect() => true;

        public bool CanTryToConnect() => false;

        /// <summary>
        /// Acts on the client passed in, not the stored one. Through PipeMessagingClient.Disconnect
        /// both are the same owner.
        /// </summary>
        public void Disconnect(PipeMessagingClient Client)
        {
            Client.BasicPipeMessagingClient.Disconnect();

            Client.ConnectionState = new DisconnectedState( Client );
        }

        public ConnectionState GetConnectionState() => ConnectionState.Connected;

        /// <summary>
        /// Asks the live pipe, so this can turn false while this state is still in place.
        /// </summary>
        public bool IsConnected() => Client.BasicPipeMessagingClient.IsConnected();

        public PipeMessage ReadMessage() => Client.BasicPipeMessagingClient.ReadMessage();

        public bool TryToConnect(PipeMessagingClient Client) => throw new System.NotImplementedException("The client is already connected.");

        public void WriteMessage(PipeMessage Message) => Client.BasicPipeMessagingClient.WriteMessage(Message);
    }
}
