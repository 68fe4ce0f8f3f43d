using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.Interop.UI.Ax;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;
using Xunit;

namespace RENDANOR.Tests.LttTs
{
    /// <summary>The result processor reads the configuration folder that other tests fill too.</summary>
    [CollectionDefinition("LttTsConfig", DisableParallelization = true)]
    public class LttTsConfigCollection { }

    [Collection("LttTsConfig")]
    public class ResultProcessingTests
    {
        /// <summary>
        /// A sequence's station client gets its processor from the server on loopback, records the
        /// configured limits as CSV and posts failed results to the user interface (needs a display).
        /// </summary>
        [Fact]
        public void ProcessResultRecordsConfiguredLimitsThroughServer()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "ltt_ts_" + Guid.NewGuid().ToString("N"));
            var main = new LttMainConfig();
            main.Paths.DataLogsBasePath = dataDir;
            main.Paths.ModuleConfigFile = "ltt_modules_config.xml";
            main.Paths.HistoryConfigFile = "ltt_history_config.xml";
            main.Paths.DataRecordingConfigFile = Path.Combine(dataDir, "recording.xml");
            GlobalConfig.Save(GlobalConfig.MainConfigFile, main, true);
            GlobalConfig.Save(Path.Combine(GlobalConfig.ConfigPath, main.Paths.ModuleConfigFile), new LttModulesConfig());
            GlobalConfig.Save(Path.Combine(GlobalConfig.ConfigPath, main.Paths.HistoryConfigFile), new LttHistoryColumnConfig());
            var recording = new LttDataRecordingConfig { RecordingOutputType = LttDataRecordingConfig.RecordingOutputTypeEnum.Csv };
            recording.Measurements.AddRange(new[] { 101, 102 }.Select(id => new LttDataRecordingConfig.RecordedMeasurement { ID = id }));
            GlobalConfig.Save(main.Paths.DataRecordingConfigFile, recording, true);

            var gui = new AxApplicationMgr();
            gui.Start();
            var messages = new List<UIMessage>();
            gui.UIMessageEvent += (sender, e) => messages.Add(e.uiMsg);
            var server = new ResultProcessorServer();
            try
            {
                var client = new ResultProcessorClient("3");
                client.ResultProcessor.InitializeMeasurementRecording("P1", "O1", "Inverter", "DUT7");
                var execution = new Execution();
                execution.RunTimeVariables.SetValNumber("LTT.Station.Cycles", LttStep.Insert, 4);
                execution.RunTimeVariables.SetValNumber("dynCol_Chamber", LttStep.Insert, 2);
                // Limit 103 is not configured; a limit not found fails and is shown but not recorded.
                foreach (var (id, value, found) in new[] { (101, 12.5, true), (102, 20.0, true), (103, 1.0, true), (102, 1.0, false) })
                {
                    var context = LttStep.Create(execution, "[" + id + "] U_Bat@Max", LimitDataType.NUMERIC, "LE", id, 0, 15);
                    context.AsPropertyObject().SetValNumber("Locals.Measured", LttStep.Insert, value);
                    context.Step.AsPropertyObject().SetValBoolean("LimitStepData.LimitData.Found", 0, found);
                    client.ResultProcessor.EvaluateLttStepStatus(context);
                    client.ResultProcessor.ProcessResult(context, context.Step);
                }
                client.Close();
            }
            finally
            {
                server.Close();
            }

            string[] lines = File.ReadAllLines(Path.Combine(dataDir, "P1__O1 (Data logs)", "Inverter", "DUT7", "Inverter_DUT7.csv"));
            string[] header = lines[0].Split(';');
            var rows = lines.Skip(1).Select(l => l.Split(';')).ToList();
            string Field(int row, string name) => rows[row][Array.IndexOf(header, name)];
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "101", "12.5", "", "15", "Passed", "4", "U_Bat @ Max" },
                new[] { "MeasID", "MeasVal", "LimitMin", "LimitMax", "Status", "Cycles", "MeasName" }.Select(x => Field(0, x)));
            Assert.Equal(new[] { "102", "20", "Failed", "Chamber=2.00" }, new[] { Field(1, "MeasID"), Field(1, "MeasVal"), Field(1, "Status"), rows[1].Last() });

            Assert.Equal(new[] { 102, TestResult.INVALID_LIMIT_ID }, messages.Select(m => ((TestResult)m.ActiveXData).ErrorNumber));
            Assert.All(messages, m => Assert.Equal(new object[] { (int)RENDANOR.LTT.Services.TestExecution.TsController.UserMsgCodes.UIMsg_TestResult, 2.0, "TestResult" }, new object[] { (int)m.Event, m.NumericData, m.StringData }));
            Directory.Delete(dataDir, true);
        }
    }
}
