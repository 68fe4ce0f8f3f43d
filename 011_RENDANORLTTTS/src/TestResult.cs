/*
 * Captures the outcome of one executed TestStand step. LimitTestStep first parses the step name
 * and sets the type flags. ParseStep then reads the actual value, limits, comparator, unit and
 * failure state from the step's properties. The flags are checked in the order LTT limit, numeric
 * limit, string, pass/fail, MesSy, and the first true one decides which properties are read.
 * Numeric values are also stored as text through ResultProcessor.GetFormattedValue. The
 * parameterless constructor yields a result with only the base defaults and a timestamp.
 */
using System;
using NationalInstruments.TestStand.Interop.API;
using RENDANOR.LTT.Config;

namespace RENDANOR.LTT.TS
{
    [Serializable]
    public class TestResult : LimitTestStep
    {
        public TestResult()
            : base(null)
        {
            DateAndTime = System.DateTime.Now;
        }

        public TestResult(SequenceContext context, Step step)
            : base(step)
        {
            DateAndTime = System.DateTime.Now;
            // Runs after the base constructor, so the type flags and the name-derived fields are
            // already set and may be overwritten here.
            ParseStep(context, step);
        }

        private void ParseStep(SequenceContext context, Step step)
        {
            // Failed starts from the step's status text, and the branches below may force it to
            // true.
            Failed = step.ResultStatus.Equals("Failed"); 
            PropertyObject po = (PropertyObject)step.AsPropertyObject();
            // ProcessAll is read for every step type, and the variable is inserted if it is
            // missing.
            ProcessAll = (bool)context.Execution.RunTimeVariables.GetValBoolean("LTT.Station.ProcessAllResults", (int)PropertyOptions.PropOption_InsertIfMissing);

            // A step that matches none of the flags gets only Failed and ProcessAll, leaving
            // LimitType at its default.
            if (IsLttLimitTest)
            {
                // The data type is stored as a number and cast to LimitDataType through int.
                LimitType = (LimitDataType)(int)(double)po.GetValNumber("LimitStepData.LimitData.DataType", (int)PropertyOptions.PropOption_InsertIfMissing);
                Unit = (string)po.GetValString("Result.Units", (int)PropertyOptions.PropOption_NoOptions);
                // The NumericFormat of Result.Numeric is also applied to both limits, so the
                // actual value and the limits are formatted alike.
                var PropObjectFormat = po.GetPropertyObject("Result.Numeric", (int)PropertyOptions.PropOption_NoOptions);

                if (LimitType == LimitDataType.NUMERIC)
                {
                    ActualValue = (double)po.GetValNumber("Result.Numeric", (int)PropertyOptions.PropOption_NoOptions);
                    FormattedActualValue = ResultProcessor.GetFormattedValue(ActualValue, PropObjectFormat.NumericFormat);
                }
                else
                {
                    // Non-numeric results use the same string as both the raw and the formatted
                    // value. ExpectedValue2 and its formatted text stay unset.
                    ActualValue = FormattedActualValue = (string)po.GetValString("Result.String", (int)PropertyOptions.PropOption_NoOptions);
                }

                if (LimitType == LimitDataType.NUMERIC)
                {
                    ExpectedValue1 = (double)po.GetValNumber("LimitStepData.LimitData.NumVal1", (int)PropertyOptions.PropOption_NoOptions);
                    FormatedExpectedValue1 = ResultProcessor.GetFormattedValue(ExpectedValue1, PropObjectFormat.NumericFormat);
                    ExpectedValue2 = (double)po.GetValNumber("LimitStepData.LimitData.NumVal2", (int)PropertyOptions.PropOption_NoOptions);
                    FormatedExpectedValue2 = ResultProcessor.GetFormattedValue(ExpectedValue2, PropObjectFormat.NumericFormat);
                }
                else
                {
                    ExpectedValue1 = po.GetValString("LimitStepData.LimitData.StringVal", (int)PropertyOptions.PropOption_NoOptions);
                    FormatedExpectedValue1 = ExpectedValue1.ToString();
                }

                CompType = (string)po.GetValString("LimitStepData.Comparator", (int)PropertyOptions.PropOption_NoOptions);
                // Found separates a resolved limit from an unresolved one. A resolved limit's ID
                // replaces ErrorNumber, and its description reads like "Supply @ Max". An
                // unresolved limit is marked failed with INVALID_LIMIT_ID and gets a multi-line
                // description naming sequence, step, signal and limit.
                if ((bool)po.GetValBoolean("LimitStepData.LimitData.Found", (int)PropertyOptions.PropOption_NoOptions))
                {
                    ErrorNumber = (int)(double)po.GetValNumber("LimitStepData.LimitData.ID", (int)PropertyOptions.PropOption_NoOptions);
                    SignalName = (string)po.GetValString("LimitStepData.Signal", (int)PropertyOptions.PropOption_NoOptions);
                    LimitName = (string)po.GetValString("LimitStepData.Limit", (int)PropertyOptions.PropOption_NoOptions);
                    Description = SignalName + " @ " + LimitName;
                }
                else
                {
                    Failed = true;
                    ErrorNumber = INVALID_LIMIT_ID;
                    SignalName = (string)po.GetValString("LimitStepData.Signal", (int)PropertyOptions.PropOption_NoOptions);
                    LimitName = (string)po.GetValString("LimitStepData.Limit", (int)PropertyOptions.PropOption_NoOptions);
                    Description = "seq:'" + SeqName + "'\nstep:'" + StepName + "'\nsignal:'" + SignalName + "'\nlimit:'" + LimitName + "'";
                }
            }
            else if (IsNumericLimitTest)
            {
                // Plain numeric limit steps take their limits from Limits.Low and Limits.High,
                // format both with the measurement's format, and take CompType from the Comp
                // property.
                Unit = (string)po.GetValString("Result.Units", (int)PropertyOptions.PropOption_NoOptions);
                ActualValue = (double)po.GetValNumber("Result.Numeric", (int)PropertyOptions.PropOption_NoOptions);
                PropertyObject po_measVal = po.GetPropertyObject("Result.Numeric", (int)PropertyOptions.PropOption_NoOptions);
                FormattedActualValue = ResultProcessor.GetFormattedValue(ActualValue, po_measVal.NumericFormat);
                ExpectedValue1 = (double)po.GetValNumber("Limits.Low", (int)PropertyOptions.PropOption_NoOptions);
                FormatedExpectedValue1 = ResultProcessor.GetFormattedValue(ExpectedValue1, po_measVal.NumericFormat);
                ExpectedValue2 = (double)po.GetValNumber("Limits.High", (int)PropertyOptions.PropOption_NoOptions);
                FormatedExpectedValue2 = ResultProcessor.GetFormattedValue(ExpectedValue2, po_measVal.NumericFormat);
                CompType = (string)po.GetValString("Comp", (int)PropertyOptions.PropOption_NoOptions);
                LimitType = LimitDataType.NUMERIC;
            }
            else if (IsStringTest)
            {
                // String tests set no comparator, unit or second limit.
                ActualValue = FormattedActualValue = (string)po.GetValString("Result.String", (int)PropertyOptions.PropOption_NoOptions);
                ExpectedValue1 = (string)po.GetValString("Limits.String", (int)PropertyOptions.PropOption_NoOptions);
                FormatedExpectedValue1 = ExpectedValue1.ToString();
                LimitType = LimitDataType.STRING;
            }
            else if (IsPassFailTest)
            {
                // A pass/fail step that carries MesSy.CommErrorCode takes its outcome from
                // Result.Error.Code, not from PassFail. Code 0 means passed. Any other code means
                // failed and puts the code, response text, step and sequence into Description.
                if (po.Exists("MesSy.CommErrorCode", (int)PropertyOptions.PropOption_NoOptions))
                {
                    int commErrorCode = (int)(double)po.GetValNumber("Result.Error.Code", (int)PropertyOptions.PropOption_NoOptions);
                    string commRespondeString = (string)po.GetValString("MesSy.CommString", (int)PropertyOptions.PropOption_NoOptions);

                    if (commErrorCode != 0)
                    {
                        Description = string.Format("Comm. Error: {0} @ {1} @ Step: {2} @ Seq: {3}", commErrorCode,
                            commRespondeString, StepName, SeqName);
                    }
                   
                    Failed = commErrorCode != 0;
                    ActualValue = !Failed;
                    FormattedActualValue = ((bool)ActualValue) ? "True" : "False";
                }
                else
                {
                   
                    // Here Failed keeps the value derived from ResultStatus, and only ActualValue
                    // comes from Result.PassFail.
                    ActualValue = (bool)po.GetValBoolean("Result.PassFail", (int)PropertyOptions.PropOption_NoOptions);
                    FormattedActualValue = ((bool)ActualValue) ? "True" : "False";
                }
                LimitType = LimitDataType.BOOL;//PassFail is a bool
            }
            else if (IsMesSyComm)
            {
                // Without MesSy.CommErrorCode the value fields stay unset, and only LimitType is
                // assigned.
                if (po.Exists("MesSy.CommErrorCode", (int)PropertyOptions.PropOption_NoOptions))
                {
                    int commErrorCode = 0;
                    // MesSyI steps read the code from MesSy.CommErrorCode; any other MesSy step
                    // reads it from Result.Error.Code.
                    if (step.StepType.Name.StartsWith("MesSyI_CAN_Communication"))
                    {
                        commErrorCode = (int)(double)po.GetValNumber("MesSy.CommErrorCode", (int)PropertyOptions.PropOption_NoOptions);
                    }
                    else // MesSyII
                    {
                        commErrorCode = (int)(double)po.GetValNumber("Result.Error.Code", (int)PropertyOptions.PropOption_NoOptions);
                    }

                    string commRespondeString = (string)po.GetValString("MesSy.CommString", (int)PropertyOptions.PropOption_NoOptions);

                    if (commErrorCode != 0)
                    {
                        Description = string.Format("Comm. Error: {0} @ {1} @ Step: {2} @ Seq: {3}", commErrorCode,
                            commRespondeString, StepName, SeqName);
                    }

                    Failed = commErrorCode != 0;
                    ActualValue = !Failed;
                    FormattedActualValue = ((bool)ActualValue) ? "True" : "False";
                }

                LimitType = LimitDataType.BOOL;//PassFail is a bool
            }
        }

        /// <summary>
        /// Holds a double, a string or a bool, depending on the branch taken in ParseStep.
        /// </summary>
        public object ActualValue { get; set; }

        public string CompType { get; set; }

        public DateTime DateAndTime { get; set; }

        public object ExpectedValue1 { get; set; }

        public object ExpectedValue2 { get; set; }

        public bool Failed { get; set; }

        public string FormatedExpectedValue1 { get; set; }

        public string FormatedExpectedValue2 { get; set; }

        public string FormattedActualValue { get; set; }

        public LimitDataType LimitType { get; set; }

        public bool ProcessAll { get; set; }

        public string Unit { get; set; }

        public override string ToString()
        {
            return string.Format("TestResult:{0}|{1}|{2}", this.StepName, this.SeqName, this.ActualValue);
        }
    }
}
