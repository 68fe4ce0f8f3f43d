/*
 * Describes a TestStand step using only its name and step type, and TestResult builds on it with
 * result values. The constructor first sets ErrorNumber to INVALID_LIMIT_ID and the text fields it
 * owns to empty, and only then runs ParseStep. A null step therefore leaves those defaults in
 * place, with every type flag false.
 */
using NationalInstruments.TestStand.Interop.API;

namespace RENDANOR.LTT.TS
{
    using System;
    using System.Text.RegularExpressions;

    [Serializable]
    public class LimitTestStep : TestStep
    {
        public const int INVALID_LIMIT_ID = -1;

        /// <summary>
        /// Matches names such as "[12] Supply @ Max". Group 1 holds the digits inside the brackets,
        /// and group 2 holds everything after the space that follows them.
        /// </summary>
        private Regex stepNameRegEx = new Regex(@"\[(\d+)\] (.+)");

        public LimitTestStep(Step step)
        {
            ErrorNumber = INVALID_LIMIT_ID;
            StepName = string.Empty;
            StepId = string.Empty;
            SeqName = string.Empty;
            Description = string.Empty;
            SignalName = string.Empty;
            LimitName = string.Empty;
            ErrorMsg = string.Empty;

            ParseStep(step);
        }

        private void ParseStep(Step step)
        {
            if (step != null)
            {
                StepName = step.Name;
                StepId = step.UniqueStepId;
                SeqName = step.Sequence.Name;
                Description = step.Name;

                // The LTT flag matches the text anywhere in the type name, and the MesSy flag
                // matches by prefix. The other three flags need the exact type name.
                IsLttLimitTest = step.StepType.Name.Contains("LttLimitTest");
                IsNumericLimitTest = step.StepType.Name.Equals("NumericLimitTest");
                IsStringTest = step.StepType.Name.Equals("StringValueTest");
                IsPassFailTest = step.StepType.Name.Equals("PassFailTest");
                IsMesSyComm = step.StepType.Name.StartsWith("MesSyI_CAN_Communication") ||
                              step.StepType.Name.StartsWith("MesSyII_DUT_Communication");

                // Only names that start with '[' are parsed for a limit number. Any other name
                // keeps ErrorNumber at INVALID_LIMIT_ID and keeps the full step name as
                // Description.
                if (step.Name.Length > 0 && step.Name[0] == '[')
                {
                    //This RegEx will fail if the limit test step has no limit!
                    Match m = stepNameRegEx.Match(step.Name);

                    if (m.Success)
                    {
                        if (m.Groups.Count >= 2)
                        {
                            // Group 1 contains only digits, so "[12] Supply @ Max" gives
                            // ErrorNumber 12.
                            ErrorNumber = Convert.ToInt32(m.Groups[1].Value);
                            if (ErrorNumber < 0)
                            {
                                ErrorNumber = INVALID_LIMIT_ID;
                            }
                        }

                        if (m.Groups.Count >= 3)
                        {
                            Description = m.Groups[2].Value;
                        }

                        // Splits at '@'. "Supply @ Max" gives SignalName "Supply" and LimitName
                        // "Max". Without an '@', the whole description becomes the signal and
                        // LimitName falls back to the number, for example "12".
                        var splitDescr = Description.Split('@');
                        SignalName = splitDescr[0].Trim();
                        LimitName = splitDescr.Length > 1 ? splitDescr[1].Trim() : ErrorNumber.ToString();
                    }
                }
            }
        }

        public string Description { get; set; }

        public int ErrorNumber { get; set; }

        public bool IsLttLimitTest { get; private set; }

        public bool IsMesSyComm { get; private set; }

        public bool IsNumericLimitTest { get; private set; }

        public bool IsPassFailTest { get; private set; }

        public bool IsStringTest { get; private set; }

        public string LimitName { get; set; }

        public string SignalName { get; set; }
    }
}
