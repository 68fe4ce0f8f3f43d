/*
 * Server pipe connection modelled as states: disconnected, waiting, connected, with each state
 * object pairing WaitForConnection and Close with Can checks.
 */
namespace RENDANOR.PipeMessaging.Server
{
    internal enum ConnectionState
    {
        Disconnected,
        WaitForConnection,
        Connected
    }

    #region the server interface
    internal interface IServerConnectionState
    {
        bool CanWaitForConnection();
        void WaitForConnection(PipeMessagingServer Server);
        bool CanClose();
        void Close(PipeMessagingServer Server);
        bool ClientIsConnected();
        /// <summary>
        /// Unlike the client contract, reads and writes are handed the owning server.
        /// </summary>
        void WriteMessage(PipeMessagingServer Server, PipeMessage Message);
        PipeMessage ReadMessage(PipeMessagingServer Server);
        ConnectionState GetConnectionState();
    }
    #endregion
}
