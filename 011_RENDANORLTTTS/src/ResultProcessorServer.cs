/*
 * Opens a TCP remoting channel bound to the loopback address on PORT, and publishes
 * ResultProcessorManager as a singleton under the URI that ResultProcessorClient builds. Close
 * unregisters the channel again.
 */
using System.Collections;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace RENDANOR.LTT.TS
{
    public class ResultProcessorServer
    {
        public const int PORT = 8091;

        private TcpChannel ch;

        public ResultProcessorServer()
        {
            IDictionary props = new Hashtable();
            props["port"] = PORT;
            props["bindTo"] = IPAddress.Loopback.ToString();
            ch = new TcpChannel(props, null, null);
            // The false argument leaves channel security off.
            ChannelServices.RegisterChannel(ch, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ResultProcessorManager), "ResultProcessorManager",
                                                               WellKnownObjectMode.Singleton);
        }

        public void Close()
        {
            ChannelServices.UnregisterChannel(ch);
        }
    }
}
