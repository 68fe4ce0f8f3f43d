/*
 * Carries one item from a test station's result processing, tagged with a history category. The
 * constructor used decides whether it holds a TestResult or a log message, and the other one stays
 * null.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;

namespace RENDANOR.LTT.ViewModels.TestStation
{
    public class TestResultWorkerData
    {
        public string LogMessage { get; private set; }
        public TestResult Result { get; private set; }
        public HistoryInfoCategory InfoCategory { get; private set; }

        public TestResultWorkerData(TestResult result, HistoryInfoCategory cat)
        {
            Result = result;
            InfoCategory = cat;
        }

        public TestResultWorkerData(string message, HistoryInfoCategory cat)
        {
            LogMessage = message;
            InfoCategory = cat;
        }
    }
}
