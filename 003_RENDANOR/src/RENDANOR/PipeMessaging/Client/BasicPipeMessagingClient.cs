/*
 * Wraps a named pipe client on the local machine that exchanges UTF-8 text, either raw strings or
 * PipeMessage objects serialized as JSON with Newtonsoft.Json. TryConnect must succeed before any
 * read or write. It switches the pipe to message mode, so each write arrives as one message and
 * ReceiveSingleMessage can rebuild it from small reads.
 */
using Newtonsoft.Json;
using System.IO.Pipes;
using System.Text;

namespace RENDANOR.PipeMessaging.Client
{
    internal class BasicPipeMessagingClient
    {
        private NamedPipeClientStream client;

        public BasicPipeMessagingClient(string PipeName)
        {
            client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut);
        }

        ~BasicPipeMessagingClient()
        {
            client.Close();
            client.Dispose();
        }

        public bool TryConnect ( int timeout )
        {
            try
            {
                client.Connect ( timeout );
                // ReceiveSingleMessage depends on message mode to know where one message ends and
                // the next begins.
                client.ReadMode = PipeTransmissionMode.Message;
            }
            catch ( System.TimeoutException )
            {

            }

            // A timeout is caught and reported here as false. Other exceptions from Connect reach
            // the caller.
            return client.IsConnected;
        }

        public void WriteString ( string message )
        {
            var outBuffer = Encoding.UTF8.GetBytes ( message );
            client.Write ( outBuffer , 0 , outBuffer.Length );
        }

        /// <summary>
        /// Sends the JSON with no length prefix or delimiter. The pipe's message mode alone marks
        /// where it ends.
        /// </summary>
        public void WriteMessage ( PipeMessage message )
        {
            string messageString = JsonConvert.SerializeObject(message);
            var outBuffer = Encoding.UTF8.GetBytes(messageString);
            client.Write(outBuffer, 0, outBuffer.Length);
        }

        public string ReadString () => ReceiveSingleMessage ( client );

        public PipeMessage ReadMessage () => JsonConvert.DeserializeObject<PipeMessage>(ReceiveSingleMessage(client));

        public void Disconnect() => client.Close();

        public bool IsConnected () => client.IsConnected;

        /// <summary>
        /// Reads five bytes at a time until the pipe marks the message complete. One Decoder serves
        /// every read, so a UTF-8 character split across two reads still decodes. For example, a
        /// 12-byte message comes in as reads of 5, 5 and 2 bytes, and the pieces are joined into
        /// one string.
        /// </summary>
        private static string ReceiveSingleMessage ( NamedPipeClientStream namedPipeClient )
        {
            StringBuilder builder = new StringBuilder();
            string newChunk = string.Empty;
            byte[] inBuffer = new byte[5];
            Decoder decoder = Encoding.UTF8.GetDecoder();

            do
            {
                int bytesRead = namedPipeClient.Read(inBuffer, 0, inBuffer.Length);
                char[] chars = new char[decoder.GetCharCount(inBuffer, 0, bytesRead)];
                decoder.GetChars(inBuffer, 0, bytesRead, chars, 0);
                newChunk = new string(chars);
                builder.Append(newChunk);
                inBuffer = new byte[inBuffer.Length];
            } while (!namedPipeClient.IsMessageComplete);

            return builder.ToString();
        }
    }
}
