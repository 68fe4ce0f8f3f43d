using System;
using System.Threading;
using NationalInstruments.DAQmx;
using NLog;
using RENDANOR.Common;
using RENDANOR.LTT;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.Services.UPSService;
using Xunit;

namespace RENDANOR.Tests.Hosts
{
    public class UPSServiceTests
    {
        public class RecordingErrorService : IErrorService
        {
            public static readonly ManualResetEventSlim Handled = new ManualResetEventSlim();
            public static Exception Error;
            public string LogFile => "";
            public void ErrorHandler(Exception ex) { Error = ex; Handled.Set(); }
            public void LogAndShowException(Exception ex) => ErrorHandler(ex);
            public void LogException(Exception ex) => ErrorHandler(ex);
            public void SaveData(string path = null) { }
        }

        private static UPSService CreateService(string resource, string interval)
        {
            var ups = new ModConfig { Name = "UPS" };
            ups.Parameters.Add(new ModParam { Name = "Resource", Value = resource });
            ups.Parameters.Add(new ModParam { Name = "TriggerValue", Value = "1" });
            ups.Parameters.Add(new ModParam { Name = "Interval", Value = interval });
            var modules = new LttModulesConfig();
            modules.Modules.Add(ups);
            GlobalConfig.ModulesConfig = modules;
            Bootstrap.AppLog = LogManager.GetLogger("ltt.app");
            return new UPSService();
        }

        [Fact]
        public void LineStateRaisesPowerInterruptedAndRestored()
        {
            DigitalLineStates.Set("Ups1/port0", 0);
            var service = CreateService("Ups1/port0", "20");
            int interrupted = 0, restored = 0;
            service.PowerInterrupted += (s, e) => interrupted++;
            service.PowerRestored += (s, e) => restored++;
            service.Start();

            DigitalLineStates.Set("Ups1/port0", 1);
            Assert.True(SpinWait.SpinUntil(() => service.PowerIsInterrupted, 5000));
            Thread.Sleep(100);
            // Only an exact match with the trigger value is an outage.
            DigitalLineStates.Set("Ups1/port0", 3);
            Assert.True(SpinWait.SpinUntil(() => !service.PowerIsInterrupted, 5000));
            service.Stop();
            Assert.Equal(1, interrupted);
            Assert.Equal(1, restored);
            Assert.Equal(60000, service.MsToWaitBeforeShutdown);
        }

        [Fact]
        public void UnknownDeviceEndsMonitoringAndMissingIntervalDisables()
        {
            Assert.False(CreateService("Ups1/port0", null).Enabled);

            ServiceLocator.RegisterSingleton<IErrorService, RecordingErrorService>();
            var service = CreateService("NoSuchDev/port0", "20");
            service.Start();
            Assert.True(RecordingErrorService.Handled.Wait(5000));
            Assert.IsType<CustomException>(RecordingErrorService.Error);
            service.Stop();
            Assert.False(service.PowerIsInterrupted);
        }
    }
}
