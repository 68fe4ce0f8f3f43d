/*
 * Holds one timestamped history entry that carries a test step, a test result or a free-text
 * message, tagged with a category. Each payload constructor fills one payload member plus the
 * category, leaves the other payload members null, and records the local time at creation.
 * ToString flattens every field into one pipe-separated line.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;
using System;

namespace RENDANOR.LTT.Services.HistoryData
{
    public class HistoryDataContainer
    {
        public HistoryInfoCategory Category { get; set; }
        /// <summary>
        /// The payload members can only be set through a constructor, while Category stays settable
        /// afterwards.
        /// </summary>
        public string Message { get; private set; }
        public TestResult TestResult { get; private set; }
        public TestStep TestStep { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public HistoryDataContainer()
        {
            this.TimeStamp = DateTime.Now;
        }
        public HistoryDataContainer(TestStep step, HistoryInfoCategory cat)
        {
            this.TimeStamp = DateTime.Now;
            this.TestStep = step;
            this.Category = cat;
        }

        public HistoryDataContainer(TestResult result, HistoryInfoCategory cat)
        {
            this.TimeStamp = DateTime.Now;
            this.TestResult = result;
            this.Category = cat;
        }

        public HistoryDataContainer(string message, HistoryInfoCategory cat)
        {
            this.TimeStamp = DateTime.Now;
            this.Message = message;
            this.Category = cat;
        }

        public override string ToString()
        {
            // A null test result or step is written as the literal text "null", but a null Message
            // leaves the value after "Message=" empty.
            string testResultStr = this.TestResult == null ? "null" : this.TestResult.ToString();
            string testStepStr = this.TestStep == null ? "null" : this.TestStep.ToString();

            return $"Category={this.Category.ToString()}|Message={this.Message}|TestResult={testResultStr}|TestStep={testStepStr}|TimeStamp={this.TimeStamp}";
        }
    }
}
