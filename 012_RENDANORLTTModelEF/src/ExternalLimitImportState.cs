using System.Collections.Generic;
using System.ComponentModel;

namespace RENDANOR.LTT.Model.EF
{
    /// <summary>
    /// Describes a single limit test step in a Test sequence file
    /// </summary>
    public struct ImportedLimitTestStep
    {
        public string Description { get; set; }

        public int LimitId { get; set; }

        public string LimitName { get; set; }

        public string SeqName { get; set; }

        public string SignalName { get; set; }

        public string StepId { get; set; }

        public string StepName { get; set; }
    }

    /// <summary>
    /// Defines the information returned from DynTestSeqModel.ImportExternalLimits(), that contain
    /// information about what the imported external limits looked like compared to current limit
    /// configuration.
    /// </summary>
    public class ExternalLimitImportInfo
    {
        /// <summary>
        /// Every list starts empty, so callers can read them without null checks.
        /// </summary>
        public ExternalLimitImportInfo()
        {
            AddedLimits = new List<Limit>();
            AddedSignals = new List<Signal>();
            RemovedLimits = new List<Limit>();
            RemovedSignals = new List<Signal>();
            ConflictingLimits = new List<ImportedLimitTestStep>();
            InconsistentLimits = new List<ImportedLimitTestStep>();
            InvalidLimits = new List<ImportedLimitTestStep>();
            ExistingLimits = new List<Limit>();
            ExistingSignals = new List<Signal>();
        }

        public List<Limit> AddedLimits { get; set; }

        public List<Signal> AddedSignals { get; set; }

        /// <summary>
        /// Imported steps that disagree with the current limit configuration.
        /// </summary>
        public List<ImportedLimitTestStep> ConflictingLimits { get; set; }

        public List<ImportedLimitTestStep> InconsistentLimits { get; set; }

        public List<ImportedLimitTestStep> InvalidLimits { get; set; }

        public List<Limit> RemovedLimits { get; set; }

        public List<Signal> RemovedSignals { get; set; }

        public List<Limit> ExistingLimits { get; set; }

        public List<Signal> ExistingSignals { get; set; }
    }
}
