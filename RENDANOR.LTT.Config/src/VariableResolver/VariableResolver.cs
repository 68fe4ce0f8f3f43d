using System;

namespace RENDANOR.LTT.Config.VariableResolver
{
    /// <summary>
    /// Values that path and file name patterns of the main configuration refer to.
    /// </summary>
    public interface IVariableResolverData
    {
        string ProjectID { get; }
        string TestOrderID { get; }
        string DutType { get; }
        string DutName { get; }
        DateTime DateAndTime { get; }
    }

    public class VariableResolverData : IVariableResolverData
    {
        public string ProjectID { get; set; }
        public string TestOrderID { get; set; }
        public string DutType { get; set; }
        public string DutName { get; set; }
        /// <summary>
        /// Time for {DATE} and {TIME}; left unset, the time of resolving is used.
        /// </summary>
        public DateTime DateAndTime { get; set; }
    }

    /// <summary>
    /// Replaces the variables {PROJECT_ID}, {TEST_ORDER_ID}, {DUT_TYPE}, {DUT_NAME}, {DATE}
    /// (yyyyMMdd) and {TIME} (HHmmss) in a pattern, e.g. "{PROJECT_ID}\{DUT_NAME}_{DATE}.his".
    /// A value that is not set leaves an empty string; text outside the braces stays as it is.
    /// </summary>
    public class VariableResolver
    {
        public string Resolve(string pattern, IVariableResolverData data)
        {
            if (pattern == null)
                return null;
            DateTime time = data.DateAndTime == default(DateTime) ? DateTime.Now : data.DateAndTime;
            return pattern
                .Replace("{PROJECT_ID}", data.ProjectID ?? "")
                .Replace("{TEST_ORDER_ID}", data.TestOrderID ?? "")
                .Replace("{DUT_TYPE}", data.DutType ?? "")
                .Replace("{DUT_NAME}", data.DutName ?? "")
                .Replace("{DATE}", time.ToString("yyyyMMdd"))
                .Replace("{TIME}", time.ToString("HHmmss"));
        }
    }
}
