/*
 * Captures a serializable snapshot of the current step from a TestStand SequenceContext: its name,
 * unique ID, sequence name and error code and message. When the context is null, or before the
 * context constructor fills them in, the placeholder defaults from the parameterless constructor
 * apply. Because it is serializable, the snapshot carries plain values rather than the COM context
 * it was read from.
 */
using NationalInstruments.TestStand.Interop.API;
using System;

namespace RENDANOR.LTT.TS
{
    [Serializable]
    public class TestStep
    {
        public TestStep()
        {
            StepId = "unknown step id";
            StepName = "unknown step";
            SeqName = "unknown sequence";
            ErrorCode = 0;
            ErrorMsg = string.Empty;
        }

        public TestStep(SequenceContext context)
            : this()
        {
            // A null context leaves every property at the defaults set by the chained constructor.
            if (context == null)
            {
                return;
            }

            StepName = context.Step.Name;
            StepId = context.Step.UniqueStepId;
            SeqName = context.Step.Sequence.Name;
            var isStepError = context.Step.AsPropertyObject().GetValBoolean("Result.Error.Occurred", 1);
            // The code and message are copied whether or not an error occurred.
            ErrorCode = (int)context.Step.AsPropertyObject().GetValNumber("Result.Error.Code", 1);
            ErrorMsg = context.Step.AsPropertyObject().GetValString("Result.Error.Msg", 1);

            if (isStepError)
            {
                // The message gets a prefix only for an actual error, e.g. step "Init" in sequence
                // "Main" gives "Step: Init", a new line, "Seq: Main", another new line, then the
                // original text.
                ErrorMsg = string.Format("Step: {0}" + Environment.NewLine + "Seq: {1}" + Environment.NewLine, StepName, SeqName) + ErrorMsg;
            }
        }

        public int ErrorCode { get; set; }

        public string ErrorMsg { get; set; }

        public string SeqName { get; set; }

        public string StepId { get; set; }

        public string StepName { get; set; }

        public override string ToString()
        {
            return "TestStep:" + StepName + "|" + SeqName;
        }
    }
}
