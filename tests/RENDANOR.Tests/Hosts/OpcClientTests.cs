using System.Collections.Generic;
using System.IO;
using RENDANOR.IXVIVAN.GenX_Inverter.OPC;
using Xunit;

namespace RENDANOR.Tests.Hosts
{
    public class OpcClientTests
    {
        [Fact]
        public void TagChangesReachTheSubscribersOfTheirContainer()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<OpcConfig><OpcServerUrl>opc.tcp://bench-a:4840/</OpcServerUrl>" +
                                    "<ContainerName>Station1</ContainerName></OpcConfig>");
            var config = OpcConfig.ReadConfig(path);
            File.Delete(path);
            var tags = new IxvivanOpcTags().PopulateOpcTagsArray();

            var station = new TraegerOpcClient("LTT");
            var bench = new TraegerOpcClient("bench");
            station.Connect(config.OpcServerUrl);
            bench.Connect(config.OpcServerUrl);
            var changes = new List<string>();
            station.NodeChanged += (s, e) => changes.Add($"{e.Node.ParentNodeName}.{e.Node.Label}={e.Node.Value.Value}");
            station.Subscribe(config.ContainerName, tags.TagList);

            bench.Write("Station1", tags.OPC_TargetState, tags.Enum_State_Running);
            bench.Write("Station2", tags.OPC_TargetState, tags.Enum_State_Stopped);
            bench.Write("Station1", "Unknown", 1);
            station.Write("Station1", tags.OPC_Shutdown, true);
            station.Disconnect();
            bench.Write("Station1", tags.OPC_Shutdown, false);

            Assert.Equal(new[] { "Station1.TargetState=Running", "Station1.Shutdown=True" }, changes);
        }
    }
}
