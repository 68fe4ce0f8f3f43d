using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Targets;
using RENDANOR.LTT.Config;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// The shipped NLog.config, put at GlobalConfig.LogConfigPath and loaded the way Bootstrap.Init
    /// loads it.
    /// </summary>
    public class LoggingConfigTests
    {
        [Fact]
        public void ShippedNLogConfigLoadsWithTheLoggersTheCodeNames()
        {
            string shipped = Config.GlobalConfigTests.ShippedConfigFolder();
            Directory.CreateDirectory(GlobalConfig.ConfigPath);
            File.Copy(Path.Combine(shipped, "NLog.config"), GlobalConfig.LogConfigPath, true);

            var factory = new LogFactory { ThrowExceptions = true };
            factory.Configuration = new XmlLoggingConfiguration(GlobalConfig.LogConfigPath, factory);
            foreach (string name in new[] { "ltt.app", "ltt.error", "ltt.testexec", "ltt.station3", "ltt.memwatch" })
                Assert.True(factory.GetLogger(name).IsInfoEnabled, name);

            // ErrorService.LogFile renders the "ltt.error" file target; it lies in the system log
            // folder the main configuration names.
            var errorTarget = Assert.IsType<FileTarget>(factory.Configuration.FindTargetByName("ltt.error"));
            string errorLog = Path.GetFullPath(errorTarget.FileName.Render(new LogEventInfo(LogLevel.Error, "ltt.error", "")));
            var main = GlobalConfig.Load<LttMainConfig>(Path.Combine(shipped, GlobalConfig.MainConfigFileName), false);
            string sysLogs = Path.GetFullPath(Path.Combine(GlobalConfig.ConfigPath, main.Paths.SysLogsBasePath));
            Assert.Equal(sysLogs.TrimEnd(Path.DirectorySeparatorChar), Path.GetDirectoryName(errorLog));

            // The skin the main configuration names is one of the GUI's skin dictionaries.
            Assert.True(File.Exists(Path.Combine(shipped, "..", "src", "Resources", "Skins",
                main.GuiSettings.Skin, main.GuiSettings.Skin + ".xaml")));
            factory.Dispose();
        }

        /// <summary>
        /// The CPU and memory watch, stopped while it sleeps between two samples, ends without an
        /// error.
        /// </summary>
        [Fact]
        public async Task ProcessLoggerStoppedBetweenSamplesEnds()
        {
            var watch = new RENDANOR.LTT.ProcessLogger();
            Task run = watch.StartAsync(1);
            Thread.Sleep(500);
            watch.StopAsync();
            await run;
        }
    }
}
