using System;
using System.Collections.Generic;
using Opc.UaFx;

namespace RENDANOR.IXVIVAN.GenX_Inverter.OPC
{
    /// <summary>
    /// Client of the bench's OPC server. Tags are addressed by container and tag name.
    /// </summary>
    public interface IOpcClient
    {
        /// <summary>
        /// Raised for every change of a subscribed tag.
        /// </summary>
        event EventHandler<NodeChangedEventArg> NodeChanged;

        void Connect(string serverUrl);
        void Disconnect();
        void Subscribe(string containerName, IEnumerable<string> tagNames);
        void Write(string containerName, string tagName, object value);
    }

    /// <summary>
    /// A tag as a change reports it: its name (Label), its container and its new value.
    /// </summary>
    public class OpcTagNode
    {
        public string Label { get; set; }
        public string ParentNodeName { get; set; }
        public OpcValue Value { get; set; }
    }

    public class NodeChangedEventArg : EventArgs
    {
        public NodeChangedEventArg(OpcTagNode node)
        {
            Node = node;
        }

        public OpcTagNode Node { get; }
    }
}
