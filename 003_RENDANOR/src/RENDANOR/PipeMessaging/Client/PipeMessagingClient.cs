/*
 * Client side of pipe messaging, built as a state pattern. Each public call forwards to the
 * current IClientConnectionState, and states replace ConnectionState to move the client between
 * disconnected and connected. BasicPipeMessagingClient and PipeName are shared with the states,
 * which create and close the pipe.
 */
using System;

namespace RENDANOR.PipeMessaging.Client
{
    internal class PipeMessagingClient
    {
        public BasicPipeMessagingClient BasicPipeMessagingClient;

        public IClientConnectionState ConnectionState;

        public string PipeName { get; }

        public PipeMessagingClient(string PipeName)
        {
            this.PipeName = PipeName;

            // Starts disconnected, so TryToConnect must succeed before reads and writes do
            // anything.
            ConnectionState = new DisconnectedState ( this );
        }

        public bool CanDisconnect() => ConnectionState.CanDisconnect();

        public bool CanTryToConnect() => ConnectionState.CanTryToConnect();

        public void Disconnect() => ConnectionState.Disconnect(this);

        public ConnectionState GetConnectionState() => ConnectionState.GetConnectionState();

        public bool IsConnected() => ConnectionState.IsConnected();

        public PipeMessage ReadMessage ()
        {
            try
            {
                return ConnectionState.ReadMessage();
            }
            catch ( Exception ex )
            {
                // Any failure, including the exception a disconnected state throws, closes the
                // pipe and resets to disconnected.
                BasicPipeMessagingClient?.Disconnect();
                ConnectionState = new DisconnectedState(this);
                return null;
            }
        }

        public bool TryToConnect() => ConnectionState.TryToConnect(this);

        public void WriteMessage ( PipeMessage Message )
        {
            try
            {
                ConnectionState.WriteMessage ( Message );
            }
            catch ( Exception ex )
            {
                // Write failures reset the client the same way but are not reported. Check
                // IsConnected afterwards to learn whether the write could have happened.
                BasicPipeMessagingClient?.Disconnect();
                ConnectionState = new DisconnectedState(this);
            }
        }
    }
}
