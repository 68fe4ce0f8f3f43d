/*
 * Client pipe connection modelled as states: the enum names three stages, and each state object
 * pairs TryToConnect and Disconnect with Can checks and handles messages.
 */
namespace RENDANOR.PipeMessaging.Client
{
    internal enum ConnectionState
    {
        Disconnected,
        TryConnect,
        Connected
    }

    #region the client interface
    internal interface IClientConnectionState
    {
        bool CanTryToConnect();
        bool TryToConnect(PipeMessagingClient Client);
        bool CanDisconnect();
        void Disconnect(PipeMessagingClient Client);
        bool IsConnected();
        void WriteMessage(PipeMessage Message);
        PipeMessage ReadMessage();
        ConnectionState GetConnectionState();
    }
}
#endregion
