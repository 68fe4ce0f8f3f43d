using System.Linq;
using NationalInstruments.TestStand.Interop.API;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;
using Xunit;

namespace RENDANOR.Tests.LttTs
{
    public class StepEvaluationTests
    {
        /// <summary>
        /// Limits NumVal1 = 0 and NumVal2 = 10; the pattern gives the status for -1, 0, 5, 10 and 11
        /// (P passed, F failed, - none).
        /// </summary>
        [Theory]
        [InlineData("EQ", "FPFFF")]
        [InlineData("NE", "PFPPP")]
        [InlineData("GT", "FFPPP")]
        [InlineData("LT", "PPPFF")]
        [InlineData("GE", "FPPPP")]
        [InlineData("LE", "PPPPF")]
        [InlineData("GTLT", "FFPFF")]
        [InlineData("GELE", "FPPPF")]
        [InlineData("GELT", "FPPFF")]
        [InlineData("GTLE", "FFPPF")]
        [InlineData("LTGT", "PFFFP")]
        [InlineData("LEGE", "PPFPP")]
        [InlineData("LTGE", "PFFPP")]
        [InlineData("LEGT", "PPFFP")]
        [InlineData("XX", "-----")]
        public void NumericStepStatusFollowsComparator(string comparator, string expected)
        {
            var processor = new ResultProcessor();
            string statuses = "";
            foreach (double value in new[] { -1.0, 0, 5, 10, 11 })
            {
                var context = LttStep.Create(new Execution(), "[1] U_Bat@Max", LimitDataType.NUMERIC, comparator, 1, 0, 10);
                context.AsPropertyObject().SetValNumber("Locals.Measured", LttStep.Insert, value);
                processor.EvaluateLttStepStatus(context);
                string status = LttStep.Status(context);
                statuses += status.Length > 0 ? status.Substring(0, 1) : "-";
            }
            Assert.Equal(expected, statuses);
        }

        [Fact]
        public void StringSsvAndOtherStepsAreEvaluatedByTheirOwnRules()
        {
            var processor = new ResultProcessor();
            string Evaluate(string stepType, string measured, double? ssvErrors = null)
            {
                var context = LttStep.Create(new Execution(), "[5] State@On", LimitDataType.STRING, "", 5, 0, 0, "ON", stepType);
                PropertyObject p = context.AsPropertyObject();
                p.SetValString("Locals.Measured", LttStep.Insert, measured);
                p.SetValBoolean("Step.LimitStepData.LimitData.Found", 0, false);
                if (ssvErrors.HasValue)
                {
                    p.SetValNumber("Step.LimitStepData.SsvErrorCounter", LttStep.Insert, ssvErrors.Value);
                }
                processor.EvaluateLttStepStatus(context);
                Assert.Equal(stepType == "StaticLttLimitTest", p.GetValBoolean("Step.LimitStepData.LimitData.Found", 0));
                return LttStep.Status(context);
            }

            // Ordinal comparison.
            Assert.Equal("Passed", Evaluate("DynamicLttLimitTest", "ON"));
            Assert.Equal("Failed", Evaluate("DynamicLttLimitTest", "on"));
            // The SSV error counter decides over the comparison; other step types are left alone.
            Assert.Equal("Failed", Evaluate("StaticLttLimitTest", "ON", 2));
            Assert.Equal("Passed", Evaluate("StaticLttLimitTest", "on", 0));
            Assert.Equal("", Evaluate("NumericLimitTest", "ON"));

            // The step gets the evaluated signal, limit and DUT type, the unit and the value.
            var evaluated = LttStep.Create(new Execution(), "[5] State@On", LimitDataType.STRING, "", 5, 0, 0, "ON");
            evaluated.AsPropertyObject().SetValString("Locals.Measured", LttStep.Insert, "ON");
            processor.EvaluateLttStepStatus(evaluated);
            PropertyObject step = evaluated.Step.AsPropertyObject();
            Assert.Equal(new[] { "U_Bat", "Max", "Inverter", "V", "ON" },
                new[] { "LimitStepData.Signal", "LimitStepData.Limit", "LimitStepData.DutType", "Result.Units", "Result.String" }.Select(x => step.GetValString(x, 0)));
        }

        [Theory]
        [InlineData("%i", 2.6, "3")]
        [InlineData("%X", 255.0, "0xFF")]
        [InlineData("%#b", 5.0, "0b101")]
        [InlineData("%.3f", 2.5, "2.500")]
        [InlineData("%x", 255, "255")]
        [InlineData("%08x", 255.0, "255")]
        [InlineData(null, 2.0, "2")]
        public void GetFormattedValueAppliesPrintfSpecifiers(string format, object value, string expected)
        {
            Assert.Equal(expected, ResultProcessor.GetFormattedValue(value, format));
        }

        /// <summary>
        /// Once per cycle: a limit is stored once until the next interval, which is a new cycle for
        /// every schema but RecordByTime and a pause of time-based recording for RecordByTime.
        /// </summary>
        [Theory]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordAll, "cycle", true)]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle, "cycle", true)]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc, "cycle", true)]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime, "cycle", false)]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime, "pause", true)]
        [InlineData(LttDataRecordingConfig.RecordingSchemaEnum.RecordAll, "pause", false)]
        public void RecordTrackerStoresOncePerInterval(LttDataRecordingConfig.RecordingSchemaEnum schema, string change, bool newInterval)
        {
            var config = new LttDataRecordingConfig { RecordingSchema = schema, OncePerCycle = true };
            var execution = new Execution();
            PropertyObject station = execution.RunTimeVariables;
            station.SetValNumber("LTT.Station.Cycles", LttStep.Insert, 1);
            station.SetValBoolean("LTT.Station.RecordingActive", LttStep.Insert, true);
            var context = LttStep.Create(execution, "[1] U_Bat@Max", LimitDataType.NUMERIC, "LE", 1, 0, 10);
            var factory = new MeasurementRecordSetFactory(config, context, new TestResult { ErrorNumber = 1 }, false);
            var other = new MeasurementRecordSetFactory(config, context, new TestResult { ErrorNumber = 2 }, false);
            var tracker = new RecordTracker(config);

            tracker.CheckForTrackerReset(factory);
            Assert.True(tracker.CanResultDataBePersisted(factory));
            tracker.SetResultAlreadyPersistenInCurrentIntervall(factory);
            tracker.CheckForTrackerReset(factory);
            Assert.False(tracker.CanResultDataBePersisted(factory));
            Assert.True(tracker.CanResultDataBePersisted(other));

            if (change == "cycle")
            {
                station.SetValNumber("LTT.Station.Cycles", 0, 2);
            }
            else
            {
                station.SetValBoolean("LTT.Station.RecordingActive", 0, false);
            }
            tracker.CheckForTrackerReset(factory);
            Assert.Equal(newInterval, tracker.CanResultDataBePersisted(factory));

            config.OncePerCycle = false;
            Assert.True(tracker.CanResultDataBePersisted(factory));
        }

        [Theory]
        [InlineData("[42] U_Bat@Max", 42, "U_Bat", "Max", "U_Bat@Max")]
        [InlineData("[7] U_Bat", 7, "U_Bat", "7", "U_Bat")]
        [InlineData("[x] U_Bat@Max", -1, "", "", "[x] U_Bat@Max")]
        [InlineData("U_Bat@Max", -1, "", "", "U_Bat@Max")]
        public void LimitTestStepParsesIdSignalAndLimitFromName(string name, int id, string signal, string limit, string description)
        {
            var step = new LimitTestStep(LttStep.Create(new Execution(), name, LimitDataType.NUMERIC, "LE", 1, 0, 10).Step);
            Assert.Equal(new object[] { id, signal, limit, description, name, "MainSequence", true },
                new object[] { step.ErrorNumber, step.SignalName, step.LimitName, step.Description, step.StepName, step.SeqName, step.IsLttLimitTest });
        }

        [Fact]
        public void TestStepPrefixesErrorMessageOnlyOnError()
        {
            var context = LttStep.Create(new Execution(), "[1] U_Bat@Max", LimitDataType.NUMERIC, "LE", 1, 0, 10);
            PropertyObject step = context.Step.AsPropertyObject();
            step.SetValNumber("Result.Error.Code", 0, -17);
            step.SetValString("Result.Error.Msg", 0, "timeout");
            Assert.Equal("timeout", new TestStep(context).ErrorMsg);

            step.SetValBoolean("Result.Error.Occurred", 0, true);
            var failed = new TestStep(context);
            Assert.Equal(new object[] { -17, "Step: [1] U_Bat@Max\nSeq: MainSequence\ntimeout".Replace("\n", System.Environment.NewLine), context.Step.UniqueStepId },
                new object[] { failed.ErrorCode, failed.ErrorMsg, failed.StepId });
        }
    }
}
