using System.IO;
using System.Xml.Serialization;

namespace RENDANOR.IXVIVAN.GenX_Inverter.OPC
{
    /// <summary>
    /// OPC configuration file (XML): the address of the OPC UA server and the name of the
    /// container whose tags are subscribed and written.
    /// </summary>
    public class OpcConfig
    {
        /// <summary>
        /// Endpoint of the OPC UA server, e.g. opc.tcp://host:4840/.
        /// </summary>
        public string OpcServerUrl { get; set; } = "";

        /// <summary>
        /// Container (parent node) that holds the tags of this station.
        /// </summary>
        public string ContainerName { get; set; } = "";

        public static OpcConfig ReadConfig(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (OpcConfig)new XmlSerializer(typeof(OpcConfig)).Deserialize(stream);
            }
        }
    }
}
