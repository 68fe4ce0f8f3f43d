/*
 * Event payload that wraps the TestExecutionInfo of a terminated execution, set by the
 * constructor.
 */
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TestExecTerminationEventData : EventArgs
    {
       
        public TestExecTerminationEventData(TestExecutionInfo data)
        {
            Execution = data;
        }
        public TestExecutionInfo Execution { get; set; }
    }
}
