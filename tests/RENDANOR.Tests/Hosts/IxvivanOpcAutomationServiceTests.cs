using System.Collections.Generic;
using System.IO;
using NLog;
using RENDANOR.IXVIVAN.GenX_Inverter.OPC;
using RENDANOR.LTT;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AutomationService;
using RENDANOR.Tests.HistoryConverter;
using Xunit;

namespace RENDANOR.Tests.Hosts
{
    /// <summary>
    /// The service names LttApp and the command registry's WPF types: under Mono the WPF shell
    /// stands in for them.
    /// </summary>
    public class IxvivanOpcAutomationServiceTests
    {
        public IxvivanOpcAutomationServiceTests() => WpfShell.Register();

        [Fact]
        public void BenchTagsStartStopAndExitAndCurrentStateIsWritten()
        {
            Config.GlobalConfigTests.InstallShippedConfig();
            GlobalConfig.LoadMainConfig(true);
            GlobalConfig.MainConfig.OpcSettings.OpcConfigFile = "opc_test_config.xml";
            File.WriteAllText(Path.Combine(GlobalConfig.ConfigPath, "opc_test_config.xml"),
                "<OpcConfig><OpcServerUrl>opc.tcp://bench-b:4840/</OpcServerUrl><ContainerName>Station1</ContainerName></OpcConfig>");
            Bootstrap.AppLog = LogManager.GetLogger("ltt.app");
            ServiceLocator.RegisterSingleton<ICommandRegistry, CommandRegistry>();
            var executed = new List<string>();
            foreach (var id in new[] { "CMD_START_ALL", "CMD_STOP_ALL", "CMD_EXIT" })
                ServiceLocator.Resolve<ICommandRegistry>().Add(new UiCommand(id, id, new DelegateCommand(p => executed.Add(id))));

            var service = new IxvivanOpcAutomationService();
            service.Start();
            var tags = new IxvivanOpcTags().PopulateOpcTagsArray();
            var bench = new TraegerOpcClient("bench");
            bench.Connect("opc.tcp://bench-b:4840/");
            var states = new List<object>();
            bench.NodeChanged += (s, e) => states.Add(e.Node.Value.Value);
            bench.Subscribe("Station1", new[] { tags.OPC_CurrentState });

            bench.Write("Station1", tags.OPC_TargetState, tags.Enum_State_Running);
            bench.Write("Station1", tags.OPC_TargetState, "Paused");
            bench.Write("Station1", tags.OPC_Shutdown, false);
            bench.Write("Station1", tags.OPC_Shutdown, true);
            service.Ready = true;
            service.Ready = false;
            service.Stop();
            service.Ready = true;

            Assert.Equal(new[] { "CMD_START_ALL", "CMD_STOP_ALL", "CMD_EXIT" }, executed);
            Assert.Equal(new object[] { "Stopped", null }, states);
        }
    }
}
