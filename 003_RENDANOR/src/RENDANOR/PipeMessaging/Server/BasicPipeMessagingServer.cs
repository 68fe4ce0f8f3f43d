/*
 * Wraps one asynchronous, message-mode named pipe server. A connection is awaited either blocking
 * or via a callback that raises ConnectedEvent. Writes send a UTF-8 string or a JSON-serialized
 * PipeMessage as one pipe message. Reads rebuild one whole incoming message from small pieces.
 * Closing the stream also ends a pending asynchronous wait, whose callback then ignores the
 * resulting ObjectDisposedException.
 */
using System;
using System.IO.Pipes;
using System.Text;

using Newtonsoft.Json;

namespace RENDANOR.PipeMessaging.Server
{
    class BasicPipeMessagingServer
    {
        NamedPipeServerStream ServerStream;
        IAsyncResult AsyncProcess;


        public delegate void ServerConnectedEvent(object a, EventArgs e);

        public event ServerConnectedEvent ConnectedEvent;


        public BasicPipeMessagingServer(string PipeName)
        {

            // Allows only one server instance for this pipe name. Message mode keeps each Write as
            // a separate message, and the asynchronous option is needed for
            // BeginWaitForConnection.
            this.ServerStream = new NamedPipeServerStream(
                PipeName,
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Message,
                PipeOptions.Asynchronous);
        }

        /// <summary>
        /// Closes the stream when the object is finalized, if Close was not called earlier.
        /// </summary>
        ~BasicPipeMessagingServer()
        {
            ServerStream.Close();
            ServerStream.Dispose();
        }

        public void WaitForConnection()
        {
            this.ServerStream.WaitForConnection();
        }

        public void AsynchronousWaitForConnection()
        {
            AsyncCallback callback = new AsyncCallback(BuiltConnectionDelegate);

            // Passes this as the state object so the static callback can find the server.
            AsyncProcess = this.ServerStream.BeginWaitForConnection(callback, this);
        }

        /// <summary>
        /// Closing the stream makes the pending wait complete. EndWaitForConnection then throws
        /// ObjectDisposedException, which the callback swallows.
        /// </summary>
        public void AbortAsynchronousWaitForConnection()
        {
            this.ServerStream.Close();
        }

        private void Connected()
        {
            EventArgs e = new EventArgs();
            // Does nothing if nothing has subscribed to ConnectedEvent.
            ServerConnectedEvent handler = this.ConnectedEvent;
            handler?.Invoke(this, e);
        }

        public bool IsConnected()
        {
            return ServerStream.IsConnected;
        }

        /// <summary>
        /// Checks if a message is available.
        /// 
        /// Warning: This is not fully tested.
        /// </summary>
        /// <returns></returns>
        public bool MessageAvailable()
        {
            byte[] bytes = new byte[5];
            return this.ServerStream.Read(bytes, 0, 0) != 0;
        }

        /// <summary>
        /// Runs on completion of BeginWaitForConnection and raises ConnectedEvent only when the
        /// connection really succeeded.
        /// </summary>
        public static void BuiltConnectionDelegate(IAsyncResult result)
        {

            BasicPipeMessagingServer server = (BasicPipeMessagingServer)result.AsyncState;

            try {
                server.ServerStream.EndWaitForConnection(result);
                server.Connected();
            } catch (ObjectDisposedException) {

            }
        }

        public void WriteString(string message)
        {
            byte[] byteMessage = Encoding.UTF8.GetBytes(message);

            this.ServerStream.Write(byteMessage, 0, byteMessage.Length);
        }

        /// <summary>
        /// The PipeMessage is serialized to JSON and sent as UTF-8 in a single Write, so it arrives
        /// as one pipe message.
        /// </summary>
        public void WriteMessage(PipeMessage message)
        {
            string jsonMsg = JsonConvert.SerializeObject(message);
            byte[] byteMessage = Encoding.UTF8.GetBytes(jsonMsg);

            this.ServerStream.Write(byteMessage, 0, byteMessage.Length);
        }


        public string ReadString()
        {
            return ReceiveSingleMessage(ServerStream);
        }

        /// <summary>
        /// Expects the next whole pipe message to be JSON for a PipeMessage.
        /// </summary>
        public PipeMessage ReadMessage()
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PipeMessage>(ReceiveSingleMessage(ServerStream));
        }

        public void Close()
        {
            this.ServerStream.Close();
        }



        /// <summary>
        /// Reads in 5-byte pieces until the pipe reports the message complete; a decoder keeps
        /// a multibyte UTF-8 character split between pieces intact.
        /// </summary>
        private static string ReceiveSingleMessage(NamedPipeServerStream namedPipeServer)
        {
            StringBuilder ret = new StringBuilder();

            string currentMessage = string.Empty; //Buffer of less than 1 message

            byte[] bytes = new byte[5];
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];

            do {
                // Returns up to 5 bytes. A 12-byte message arrives as 5, 5 and 2, with
                // IsMessageComplete true only after the last piece.
                int bytesRead = namedPipeServer.Read(bytes, 0, bytes.Length);

                int charCount = decoder.GetChars(bytes, 0, bytesRead, chars, 0);
                currentMessage = new string(chars, 0, charCount);
                ret.Append(currentMessage);

                //Clear message buffer
                bytes = new byte[bytes.Length];
            } while (!namedPipeServer.IsMessageComplete);
            return ret.ToString();
        }
    }
}
