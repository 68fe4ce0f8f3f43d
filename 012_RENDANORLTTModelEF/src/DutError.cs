/*
 * Links one TestOrder to one GlobalError and keeps its own ErrorEnabled and ErrorMaxCount beside
 * total and temporary error counters, all plain values with no logic.
 */
namespace RENDANOR.LTT.Model.EF
{
    public class DutError
    {
        public int LimitId { get; set; }

        public int OrderId { get; set; }

        public int DutId { get; set; }

        public int ErrorNumber { get; set; }

        public bool ErrorEnabled { get; set; }

        public int ErrorMaxCount { get; set; }

        public int ErrorTotalCount { get; set; }

        public int ErrorTempCount { get; set; }

        public virtual GlobalError GlobalError { get; set; }

        public virtual TestOrder TestOrder { get; set; }
    }
}
