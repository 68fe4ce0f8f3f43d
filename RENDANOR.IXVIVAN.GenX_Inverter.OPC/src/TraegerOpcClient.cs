using System;
using System.Collections.Generic;
using Opc.UaFx.Client;

namespace RENDANOR.IXVIVAN.GenX_Inverter.OPC
{
    /// <summary>
    /// IOpcClient on the Traeger OPC UA client SDK. A tag is the node "ns=2;s=Container.Tag".
    /// </summary>
    public class TraegerOpcClient : IOpcClient
    {
        private readonly string applicationName;
        private OpcClient client;

        public event EventHandler<NodeChangedEventArg> NodeChanged;

        public TraegerOpcClient(string applicationName)
        {
            this.applicationName = applicationName;
        }

        public void Connect(string serverUrl)
        {
            client = new OpcClient(serverUrl) { ApplicationName = applicationName };
            client.Connect();
        }

        public void Disconnect()
        {
            // Does nothing when not connected. Afterwards client is null, so Subscribe and Write
            // need a new Connect.
            client?.Disconnect();
            client?.Dispose();
            client = null;
        }

        public void Subscribe(string containerName, IEnumerable<string> tagNames)
        {
            foreach (var tagName in tagNames)
            {
                // Each handler keeps the tag name of its own subscription.
                var tag = tagName;
                client.SubscribeDataChange(NodeId(containerName, tag), (sender, e) =>
                    NodeChanged?.Invoke(this, new NodeChangedEventArg(new OpcTagNode
                    {
                        Label = tag,
                        ParentNodeName = containerName,
                        Value = e.Item.Value
                    })));
            }
        }

        public void Write(string containerName, string tagName, object value)
        {
            client.WriteNode(NodeId(containerName, tagName), value);
        }

        private static string NodeId(string containerName, string tagName)
        {
            // Namespace 2 with a string id, e.g. "ns=2;s=Station1.TargetState" for the container
            // Station1.
            return "ns=2;s=" + containerName + "." + tagName;
        }
    }
}
