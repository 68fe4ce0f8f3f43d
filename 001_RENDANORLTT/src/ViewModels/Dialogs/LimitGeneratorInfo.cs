/*
 * Gathers, for one DUT type, the error numbers planned by the limit generator together with the
 * existing limits and signals that clash with them; the constructor starts every list empty.
 */
using RENDANOR.LTT.Model.EF;
using System.Collections.Generic;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class LimitGeneratorInfo
    {
        public DutType DutType { get; set; }
        public List<int> GeneratedErrorNumbers { get; set; }
        public List<Signal> ConflictingSignals { get; set; }
        public List<Limit> ConflictingLimits { get; set; }

        public LimitGeneratorInfo()
        {
            DutType = new DutType();
            GeneratedErrorNumbers = new List<int>();
            ConflictingLimits = new List<Limit>();
            ConflictingSignals = new List<Signal>();
        }
    }
}
