using System;
using System.IO;
using NationalInstruments.TestStand.Interop.API;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;

namespace LttTsResultProcessing
{
    /// <summary>
    /// Plays TestStand's part for one station: starts the result processor server as the LTT GUI
    /// does, opens a client for station 1, initialises CSV recording from the configuration written
    /// here, evaluates and processes three LTT limit steps (one passing, one failing, one string
    /// step) and prints the recorded CSV file.
    /// Usage: LttTsResultProcessing.exe [output directory]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string outputDir = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "LttTsResultProcessing"));
            WriteConfiguration(outputDir);

            var server = new ResultProcessorServer();
            var client = new ResultProcessorClient("1");
            ResultProcessor processor = client.ResultProcessor;
            processor.InitializeMeasurementRecording("P4711", "TO0815", "Inverter", "DUT01");

            // The socket's execution, with the station values the LTT sequences keep up to date.
            var engine = new Engine();
            var execution = new Execution("Test Socket Entry Point");
            PropertyObject station = execution.RunTimeVariables;
            station.SetValNumber("LTT.Station.Index", 1, 1);
            station.SetValNumber("LTT.Station.Cycles", 1, 3);
            station.SetValNumber("LTT.Station.Runtime", 1, 3600);
            station.SetValNumber("LTT.Station.ElectricRuntime", 1, 1800);
            station.SetValNumber("LTT.Station.Voltage", 1, 13.5);
            station.SetValNumber("LTT.Station.Temperature", 1, 23.456);
            station.SetValNumber("LTT.Station.Humidity", 1, 41.2);
            station.SetValString("LTT.Station.OpMode", 1, "Run");
            station.SetValString("dynCol_Batch", 1, "B7");

            Sequence sequence = engine.NewSequence();
            sequence.Name = "MainSequence";
            RunStep(processor, execution, sequence, "[101] U_Bat@Range", "GELE", 101, "U_Bat", "Range", "V", 13.8, 12.0, 14.4, null);
            RunStep(processor, execution, sequence, "[102] I_Out@Max", "LE", 102, "I_Out", "Max", "A", 5.25, 0, 5.0, null);
            RunStep(processor, execution, sequence, "[103] State@On", null, 103, "State", "On", "", "ON", 0, 0, "ON");

            client.Close();
            server.Close();

            string csv = Path.Combine(outputDir, "P4711__TO0815 (Data logs)", "Inverter", "DUT01", "Inverter_DUT01.csv");
            Console.WriteLine("Recorded to " + csv + ":");
            Console.WriteLine(File.ReadAllText(csv));
        }

        /// <summary>
        /// Main configuration (CSV data logs below the output directory) and a recording
        /// configuration that records limits 101 to 103 as CSV, written to the configuration folder
        /// beside the program's folder, where the result processor loads them.
        /// </summary>
        static void WriteConfiguration(string outputDir)
        {
            var main = new LttMainConfig();
            main.Paths.DataLogsBasePath = outputDir;
            main.Paths.ModuleConfigFile = "ltt_modules_config.xml";
            main.Paths.HistoryConfigFile = "ltt_history_config.xml";
            main.Paths.DataRecordingConfigFile = "ltt_data_recording_config.xml";
            GlobalConfig.Save(GlobalConfig.MainConfigFile, main, true);
            GlobalConfig.Save(Path.Combine(GlobalConfig.ConfigPath, main.Paths.ModuleConfigFile), new LttModulesConfig());
            GlobalConfig.Save(Path.Combine(GlobalConfig.ConfigPath, main.Paths.HistoryConfigFile), new LttHistoryColumnConfig());
            var recording = new LttDataRecordingConfig { RecordingOutputType = LttDataRecordingConfig.RecordingOutputTypeEnum.Csv };
            for (int id = 101; id <= 103; id++)
            {
                recording.Measurements.Add(new LttDataRecordingConfig.RecordedMeasurement { ID = id, Name = "Limit " + id });
            }
            GlobalConfig.Save(Path.Combine(GlobalConfig.ConfigPath, main.Paths.DataRecordingConfigFile), recording);
        }

        /// <summary>
        /// Runs one dynamic LTT limit step the way the sequence does: the step's code has put the
        /// measured value and the limit's names into Locals, then the post-step calls
        /// EvaluateLttStepStatus and ProcessResult. A null comparator makes a string step.
        /// </summary>
        static void RunStep(ResultProcessor processor, Execution execution, Sequence sequence, string name, string comparator,
                            int id, string signal, string limit, string unit, object measured, double low, double high, string expected)
        {
            const int insert = (int)PropertyOptions.PropOption_InsertIfMissing;
            Step step = new Engine().NewStep("None Adapter", LttTsConstants.PROP_STYPE_LTT);
            step.Name = name;
            sequence.InsertStep(step, sequence.GetNumSteps(StepGroups.StepGroup_Main), StepGroups.StepGroup_Main);

            // The properties of the LTT limit step type, filled as the limit lookup leaves them.
            PropertyObject props = step.AsPropertyObject();
            props.SetValNumber("Result.Numeric", insert, 0);
            props.GetPropertyObject("Result.Numeric", 0).NumericFormat = "%.2f";
            props.SetValString("Result.String", insert, "");
            props.SetValString("Result.Units", insert, "");
            props.SetValString("LimitStepData.DataSource", insert, "Locals.Measured");
            props.SetValString("LimitStepData.Comparator", insert, comparator ?? "");
            props.SetValString("LimitStepData.Signal", insert, "");
            props.SetValString("LimitStepData.Limit", insert, "");
            props.SetValString("LimitStepData.DutType", insert, "");
            props.SetValNumber("LimitStepData.LimitData.DataType", insert, (int)(comparator == null ? LimitDataType.STRING : LimitDataType.NUMERIC));
            props.SetValString("LimitStepData.LimitData.SignalName", insert, "Locals.Signal");
            props.SetValString("LimitStepData.LimitData.LimitName", insert, "Locals.Limit");
            props.SetValString("LimitStepData.LimitData.DutType", insert, "Locals.DutType");
            props.SetValBoolean("LimitStepData.LimitData.Found", insert, true);
            props.SetValNumber("LimitStepData.LimitData.ID", insert, id);
            props.SetValString("LimitStepData.LimitData.Unit", insert, unit);
            props.SetValNumber("LimitStepData.LimitData.NumVal1", insert, low);
            props.SetValNumber("LimitStepData.LimitData.NumVal2", insert, high);
            props.SetValString("LimitStepData.LimitData.StringVal", insert, expected ?? "");

            var context = new SequenceContext(execution, step);
            PropertyObject locals = context.AsPropertyObject();
            locals.SetValNumber("Runstate.TestSockets.MyIndex", insert, 0);
            if (measured is string)
            {
                locals.SetValString("Locals.Measured", insert, (string)measured);
            }
            else
            {
                locals.SetValNumber("Locals.Measured", insert, Convert.ToDouble(measured));
            }
            locals.SetValString("Locals.Signal", insert, signal);
            locals.SetValString("Locals.Limit", insert, limit);
            locals.SetValString("Locals.DutType", insert, "Inverter");

            processor.EvaluateLttStepStatus(context);
            processor.ProcessResult(context, step);
            Console.WriteLine("{0,-20} {1,-7} -> {2}", step.Name, props.GetValString("Result.Status", 0), props.GetValString("LimitStepData.Signal", 0) + " @ " + props.GetValString("LimitStepData.Limit", 0));
        }
    }
}
