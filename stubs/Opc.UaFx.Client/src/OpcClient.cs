// Stand-in for the Traeger OPC UA client SDK (Opc.UaFx.Client): OpcClient with connect, write and
// data-change subscriptions, and the data-change event types. There is no OPC server here: every
// server address names an in-memory server shared by all clients in the process, which keeps the
// node values written to it and calls the data-change handlers of the nodes' subscribers at once,
// on the writer's thread. Subscribing delivers no initial value.
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.UaFx;

namespace Opc.UaFx.Client
{
    public delegate void OpcDataChangeReceivedEventHandler(object sender, OpcDataChangeReceivedEventArgs e);

    public class OpcMonitoredItem
    {
        internal OpcMonitoredItem(OpcValue value)
        {
            Value = value;
        }

        public OpcValue Value { get; }
    }

    public class OpcDataChangeReceivedEventArgs : EventArgs
    {
        internal OpcDataChangeReceivedEventArgs(OpcMonitoredItem item)
        {
            Item = item;
        }

        public OpcMonitoredItem Item { get; }
    }

    public class OpcClient : IDisposable
    {
        private class Subscription
        {
            public OpcClient Client;
            public string NodeId;
            public OpcDataChangeReceivedEventHandler Handler;
        }

        private class Server
        {
            public readonly Dictionary<string, OpcValue> Nodes = new Dictionary<string, OpcValue>();
            public readonly List<Subscription> Subscriptions = new List<Subscription>();
        }

        private static readonly Dictionary<string, Server> servers = new Dictionary<string, Server>();
        private readonly string serverAddress;
        private Server server;

        public OpcClient(string serverAddress)
        {
            this.serverAddress = new Uri(serverAddress).AbsoluteUri;
        }

        public string ApplicationName { get; set; }

        public void Connect()
        {
            lock (servers)
            {
                if (!servers.TryGetValue(serverAddress, out server))
                    servers[serverAddress] = server = new Server();
            }
        }

        public void Disconnect()
        {
            lock (servers)
            {
                server?.Subscriptions.RemoveAll(s => s.Client == this);
                server = null;
            }
        }

        public void SubscribeDataChange(string nodeId, OpcDataChangeReceivedEventHandler handler)
        {
            lock (servers)
            {
                ConnectedServer().Subscriptions.Add(new Subscription { Client = this, NodeId = nodeId, Handler = handler });
            }
        }

        public void WriteNode(string nodeId, object value)
        {
            var opcValue = new OpcValue(value);
            List<OpcDataChangeReceivedEventHandler> handlers;
            lock (servers)
            {
                ConnectedServer().Nodes[nodeId] = opcValue;
                handlers = server.Subscriptions.Where(s => s.NodeId == nodeId).Select(s => s.Handler).ToList();
            }
            foreach (var handler in handlers)
                handler(this, new OpcDataChangeReceivedEventArgs(new OpcMonitoredItem(opcValue)));
        }

        public void Dispose()
        {
            Disconnect();
        }

        private Server ConnectedServer()
        {
            if (server == null)
                throw new InvalidOperationException("The client is not connected to " + serverAddress + ".");
            return server;
        }
    }
}
