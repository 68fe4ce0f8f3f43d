/*
 * Server side of pipe messaging, built as a state pattern. Calls forward to the current
 * IServerConnectionState, and states replace both ConnectionState and basicPipeMessagingServer on
 * the owner. A failed read or write closes the pipe. With AutoReconnect set, the server then
 * starts waiting for the next client at once; without it, the server falls back to disconnected.
 */
using System;

namespace RENDANOR.PipeMessaging.Server
{
    internal class PipeMessagingServer
    {
        public BasicPipeMessagingServer basicPipeMessagingServer;

        public IServerConnectionState ConnectionState;

        public string PipeName { get; }

        public bool AutoReconnect { get; set; }

        public PipeMessagingServer(string PipeName, bool AutoReconnect)
        {
            this.PipeName = PipeName;
            this.AutoReconnect = AutoReconnect;
            ConnectionState = new DisconnectedState( this);
        }

        public void WriteMessage(object messageObject)
        {
            // Wraps any object in a PipeMessage with the fixed label "UserDate" and writes it
            // straight to the pipe. This skips the state and the error handling of the other
            // WriteMessage, so a pipe must already exist.
            PipeMessage message = new PipeMessage("UserDate", messageObject);
            basicPipeMessagingServer.WriteMessage(message);
        }

        public ConnectionState GetConnectionState() => ConnectionState.GetConnectionState();

        /// <summary>
        /// Returns null on success and returns the caught exception on failure instead of throwing.
        /// </summary>
        public Exception WriteMessage ( PipeMessage Message )
        {
            return NewMethod ( Message );
        }

        private Exception NewMethod ( PipeMessage Message )
        {
            try
            {
                // A write while WaitForConnectionState is active throws too. It therefore closes
                // the pipe and, with AutoReconnect, restarts the wait on a new pipe.
                ConnectionState.WriteMessage ( this , Message );
                return null;
            }
            catch ( Exception ex )
            {
                // Null-conditional because no pipe exists until some state creates one.
                basicPipeMessagingServer?.Close();

                if ( AutoReconnect )
                {
                    ConnectionState = new WaitForConnectionState ( this );
                }
                else
                {
                    ConnectionState = new DisconnectedState ( this );
                }

                return ex;
            }
        }

        /// <summary>
        /// Same contract as the write. On failure the exception is returned, pipeMessage is null
        /// and the state is reset.
        /// </summary>
        public Exception ReadMessage ( out PipeMessage pipeMessage )
        {
            try
            {
                pipeMessage = ConnectionState.ReadMessage ( this );
                return null;
            }
            catch ( Exception ex )
            {
                basicPipeMessagingServer?.Close();

                if ( AutoReconnect )
                {
                    ConnectionState = new WaitForConnectionState ( this );
                }
                else
                {
                    ConnectionState = new DisconnectedState ( this );
                }

                pipeMessage = null;
                return ex;
            }
        }

        /// <summary>
        /// Closes any pipe still held when the server is collected.
        /// </summary>
        ~PipeMessagingServer ()
        {
            basicPipeMessagingServer?.Close();
        }

        public void WaitForConnection() => ConnectionState.WaitForConnection(this);

        public bool CanConnect() => ConnectionState.CanWaitForConnection();

        public bool ClientIsConnected() => ConnectionState.ClientIsConnected();

        public bool CanClose() => ConnectionState.CanClose();

        public void Close() => ConnectionState.Close(this);
    }

    /// <summary>
    /// Waiting state of the server. Constructing it creates a new pipe, hooks ConnectedEvent and
    /// starts an asynchronous wait, so the constructor returns before any client connects.
    /// </summary>
    internal class WaitForConnectionState : IServerConnectionState
    {
        private PipeMessagingServer Server;

        public WaitForConnectionState(PipeMessagingServer Server)
        {
            this.Server = Server;

            Server.basicPipeMessagingServer = new BasicPipeMessagingServer(Server.PipeName);
            Server.basicPipeMessagingServer.ConnectedEvent += new BasicPipeMessagingServer.ServerConnectedEvent ( OnConnection);
            Server.basicPipeMessagingServer.AsynchronousWaitForConnection();
        }

        public bool CanWaitForConnection() => false;

        public bool CanClose() => true;

        public void Close(PipeMessagingServer Server)
        {
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in the constructor. Unhooking before the abort keeps a late connection
            // from moving the owner to ConnectedState.
            Server.basicPipeMessagingServer.ConnectedEvent -= new BasicPipeMessagingServer.ServerConnectedEvent ( OnConnection);
            Server.basicPipeMessagingServer.AbortAsynchronousWaitForConnection();

            Server.ConnectionState = new DisconnectedState(Server);
        }

        public ConnectionState GetConnectionState() => ConnectionState.WaitForConnection;

        public bool ClientIsConnected() => false;

        public void WaitForConnection(PipeMessagingServer Server) => throw new NotImplementedException("Already waiting for connection.");

        public void WriteMessage(PipeMessagingServer Server, PipeMessage Message) => throw new NotImplementedException("Can not communicate while waiting for connection.");

        public PipeMessage ReadMessage(PipeMessagingServer Server) => throw new NotImplementedException("Can not communicate while waiting for connection.");

        /// <summary>
        /// Runs when the pipe reports a client. It unhooks itself so later events create no further
        /// ConnectedState objects, and the owner keeps the now connected pipe.
        /// </summary>
        private void OnConnection(object a, EventArgs e)
        {
            Server.basicPipeMessagingServer.ConnectedEvent -= new BasicPipeMessagingServer.ServerConnectedEvent(OnConnection);
            Server.ConnectionState = new ConnectedState(Server);
        }
    }
}
