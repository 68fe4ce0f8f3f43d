// Stand-in for the Traeger OPC UA SDK (Opc.UaFx): the value of a node as a data change delivers it.
namespace Opc.UaFx
{
    public class OpcValue
    {
        public OpcValue(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
