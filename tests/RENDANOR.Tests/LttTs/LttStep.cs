using NationalInstruments.TestStand.Interop.API;
using RENDANOR.LTT.Config;

namespace RENDANOR.Tests.LttTs
{
    /// <summary>
    /// An LTT limit step with the properties of its step type, in a sequence, and the context it
    /// runs in: its data source is Locals.Measured, its signal, limit and DUT type expressions
    /// read Locals.Signal, Locals.Limit and Locals.DutType.
    /// </summary>
    internal static class LttStep
    {
        public const int Insert = (int)PropertyOptions.PropOption_InsertIfMissing;

        public static SequenceContext Create(Execution execution, string name, LimitDataType type, string comparator, int id,
                                             double numVal1, double numVal2, string stringVal = "", string stepType = "DynamicLttLimitTest")
        {
            var engine = new Engine();
            Sequence sequence = engine.NewSequence();
            sequence.Name = "MainSequence";
            Step step = engine.NewStep("None Adapter", stepType);
            step.Name = name;
            sequence.InsertStep(step, 0, StepGroups.StepGroup_Main);

            PropertyObject p = step.AsPropertyObject();
            p.SetValNumber("Result.Numeric", Insert, 0);
            p.GetPropertyObject("Result.Numeric", 0).NumericFormat = "%.2f";
            p.SetValString("Result.String", Insert, "");
            p.SetValString("Result.Units", Insert, "");
            foreach (string s in new[] { "Signal", "Limit", "DutType" })
            {
                p.SetValString("LimitStepData." + s, Insert, "");
                p.SetValString("LimitStepData.LimitData." + s + (s == "DutType" ? "" : "Name"), Insert, "Locals." + s);
            }
            p.SetValString("LimitStepData.DataSource", Insert, "Locals.Measured");
            p.SetValString("LimitStepData.Comparator", Insert, comparator);
            p.SetValNumber("LimitStepData.LimitData.DataType", Insert, (int)type);
            p.SetValBoolean("LimitStepData.LimitData.Found", Insert, true);
            p.SetValNumber("LimitStepData.LimitData.ID", Insert, id);
            p.SetValString("LimitStepData.LimitData.Unit", Insert, "V");
            p.SetValNumber("LimitStepData.LimitData.NumVal1", Insert, numVal1);
            p.SetValNumber("LimitStepData.LimitData.NumVal2", Insert, numVal2);
            p.SetValString("LimitStepData.LimitData.StringVal", Insert, stringVal);

            var context = new SequenceContext(execution, step);
            PropertyObject c = context.AsPropertyObject();
            c.SetValNumber("Runstate.TestSockets.MyIndex", Insert, 2);
            c.SetValString("Locals.Signal", Insert, "U_Bat");
            c.SetValString("Locals.Limit", Insert, "Max");
            c.SetValString("Locals.DutType", Insert, "Inverter");
            return context;
        }

        public static string Status(SequenceContext context)
        {
            return context.Step.AsPropertyObject().GetValString("Result.Status", 0);
        }
    }
}
